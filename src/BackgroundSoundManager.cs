using UnityEngine;

/// <summary>
/// Loops one background clip, indexed by Sounds, through the AudioSource on its object.
/// </summary>
public class BackgroundSoundManager : MonoBehaviour {

	public AudioClip[] clips;

	Sounds _sound = Sounds.None;

	void Awake () {
		SingletonUtil.RegisterSingleton<BackgroundSoundManager>(this);
	}

	/// <summary>
	/// Setting a sound loops its clip, unless that clip is already playing; None stops.
	/// </summary>
	public Sounds sound {
		get { return _sound; }
		set {
			_sound = value;
			AudioSource source = GetComponent<AudioSource>();
			if (value == Sounds.None) {
				source.Stop();
				return;
			}
			AudioClip clip = clips[(int)value];
			if (source.clip == clip && source.isPlaying) {
				return;
			}
			source.clip = clip;
			source.loop = true;
			source.Play();
		}
	}
}
