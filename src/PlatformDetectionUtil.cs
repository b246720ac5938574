/*
 * Registers itself as the single PlatformDetectionUtil on Awake and hands every caller the same
 * platform definition, which records only whether touch input exists.
 */
using System;
using UnityEngine;

public class PlatformDetectionUtil : MonoBehaviour {

	[Serializable]
	public class PlatformDefinition {
		public bool hasTouch;
	}

	/// <summary>
	/// Desktop by default: no touch.
	/// </summary>
	public PlatformDefinition platform = new PlatformDefinition();

	void Awake () {
		SingletonUtil.RegisterSingleton<PlatformDetectionUtil>(this);
	}

	public PlatformDefinition GetPlatformDefinition() {
		return platform;
	}
}
