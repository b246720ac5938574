using UnityEngine;

public static class GameObjectUtil {

	public static GameObject Instantiate(GameObject prefab, Vector3 pos, bool active) {
		GameObject instance = Object.Instantiate(prefab);
		instance.transform.position = pos;
		instance.SetActive(active);
		return instance;
	}

	public static void Destroy(GameObject target) {
		Object.Destroy(target);
	}

	/// <summary>
	/// Destroy waits for the end of the frame, so the children can be walked while destroying.
	/// </summary>
	public static void DestroyChildren(GameObject parent) {
		foreach (Transform child in parent.transform) {
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// A copy that keeps the source's name (a monster's name is its text key, a scenario's name
	/// makes its wins stat).
	/// </summary>
	public static T Clone<T>(this Object source) where T : Object {
		T clone = (T)Object.Instantiate(source);
		clone.name = source.name;
		return clone;
	}
}
