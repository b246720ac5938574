using UnityEngine;

/// <summary>
/// Runs or holds the Animator of a map tile.
/// </summary>
public class AnimationManager : MonoBehaviour {

	public void Play() {
		SetSpeed(1);
	}

	public void Pause() {
		SetSpeed(0);
	}

	void SetSpeed(float speed) {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.speed = speed;
		}
	}
}
