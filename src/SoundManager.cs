using UnityEngine;

/// <summary>
/// Plays one-shot effects, clips indexed by Sounds, through the AudioSource on its object.
/// </summary>
public class SoundManager : MonoBehaviour {

	public AudioClip[] clips;

	AudioSource source {
		get { return GetComponent<AudioSource>(); }
	}

	void Awake () {
		SingletonUtil.RegisterSingleton<SoundManager>(this);
	}

	/// <summary>
	/// Mutes the effects and the background loop together.
	/// </summary>
	public bool mute {
		get { return source.mute; }
		set {
			source.mute = value;
			SingletonUtil.GetSingleton<BackgroundSoundManager>().GetComponent<AudioSource>().mute = value;
		}
	}

	public void ToggleMute() {
		mute = !mute;
	}

	/// <summary>
	/// Sounds.None or an id past the clips plays nothing.
	/// </summary>
	public void PlayClip(int id) {
		if (id < 0 || id >= clips.Length || id == (int)Sounds.None) {
			return;
		}
		source.PlayOneShot(clips[id]);
	}
}
