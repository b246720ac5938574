using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a hit value at a position for a second. The text is cleared rather than the object
/// hidden, so the object stays active and the coroutine runs.
/// </summary>
public class HitText : MonoBehaviour {

	public void Show(string text, Vector3 position) {
		StopAllCoroutines();
		StartCoroutine(ShowFor(text, position, 1f));
	}

	IEnumerator ShowFor(string text, Vector3 position, float seconds) {
		Text label = GetComponent<Text>();
		transform.position = position;
		label.text = text;
		yield return new WaitForSeconds(seconds);
		label.text = string.Empty;
	}
}
