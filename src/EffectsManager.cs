using UnityEngine;

/// <summary>
/// Effect objects indexed by Effects; the None slot may be empty.
/// </summary>
public class EffectsManager : MonoBehaviour {

	public GameObject[] effects;

	public void ShowEffect(Effects effect) {
		if (effect == Effects.None) {
			return;
		}
		effects[(int)effect].SetActive(true);
	}

	public void Clear() {
		foreach (GameObject effect in effects) {
			if (effect != null) {
				effect.SetActive(false);
			}
		}
	}
}
