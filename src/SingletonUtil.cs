/// <summary>
/// One registered instance per type; a later registration replaces the earlier one.
/// </summary>
public static class SingletonUtil {

	static class Instance<T> {
		public static T value;
	}

	/// <summary>
	/// persistent is accepted for the callers' sake and has no effect: there is one scene.
	/// </summary>
	public static void RegisterSingleton<T>(T instance, bool persistent = false) {
		Instance<T>.value = instance;
	}

	/// <summary>
	/// The registered instance, or null when none was registered.
	/// </summary>
	public static T GetSingleton<T>() {
		return Instance<T>.value;
	}
}
