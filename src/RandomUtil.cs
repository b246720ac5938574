/*
 * A coin flip drawn from Unity's Random.value, true about half the time.
 */
using UnityEngine;

public static class RandomUtil {

	public static bool RandomBool() {
		return Random.value < 0.5f;
	}
}
