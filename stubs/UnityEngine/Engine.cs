// Stand-in for the Unity engine (which does not run here): the scene, the frame loop that sends the
// script messages and resumes coroutines, end-of-frame Destroy, and Instantiate's cloning. The host
// (the example or a test) builds the scene, calls StartScene, then runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static bool running;

		/// <summary>Seconds of game time each frame advances.</summary>
		public static float step = 1f / 30f;

		/// <summary>Every live object of the scene, active or not.</summary>
		public static IEnumerable<GameObject> AllObjects { get { return objects.Where(o => !o.destroyed); } }

		/// <summary>Empties the scene and the clock, for a new one to be built.</summary>
		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			running = false;
			Time.time = 0;
			Time.frameCount = 0;
			Input.Clear();
		}

		/// <summary>Sends Awake to every object active at this point, even one that an earlier Awake
		/// hides; the others wake when first activated.</summary>
		public static void StartScene()
		{
			running = true;
			foreach (MonoBehaviour b in Behaviours().Where(b => b.gameObject.activeInHierarchy).ToList()) {
				if (b.awoken) continue;
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		/// <summary>One frame: Start, Update, coroutines, OnGUI, then destroys and input downs are cleared.</summary>
		public static void Frame()
		{
			Time.deltaTime = step;
			Time.time += step;
			Time.frameCount++;
			List<MonoBehaviour> live = Behaviours().ToList();
			foreach (MonoBehaviour b in live.Where(b => !b.started && Runs(b))) {
				b.started = true;
				Send(b, "Start");
			}
			foreach (MonoBehaviour b in live.Where(b => b.started && Runs(b))) Send(b, "Update");
			foreach (MonoBehaviour b in live) {
				foreach (Coroutine c in b.coroutines.ToList()) {
					if (b.coroutines.Contains(c) && Time.time >= c.resumeAt - 1e-4f && Time.frameCount >= c.resumeFrame) Step(c);
				}
			}
			GUI.labels.Clear();
			foreach (MonoBehaviour b in live.Where(Runs)) Send(b, "OnGUI");
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Input.EndFrame();
		}

		/// <summary>Runs frames for that many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / step));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>What a click on the object does: a Button's onClick, a Toggle's flip, or the pointer handlers.</summary>
		public static void Click(GameObject go)
		{
			var selectable = go.GetComponent<Selectable>();
			if (selectable != null && selectable.interactable) {
				Guard(selectable.Press);
				return;
			}
			foreach (IPointerClickHandler handler in go.components.OfType<IPointerClickHandler>().ToList()) {
				Guard(() => handler.OnPointerClick(new PointerEventData(EventSystem.current)));
			}
		}

		/// <summary>The editor's selection: draws the gizmos of the selected object.</summary>
		public static void DrawGizmosSelected(GameObject go)
		{
			Gizmos.drawn.Clear();
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) Send(b, "OnDrawGizmosSelected");
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<MonoBehaviour>());
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

		internal static void AwakeTree(GameObject go)
		{
			if (!running || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
				if (!b.awoken) {
					b.awoken = true;
					Send(b, "Awake");
				}
			}
			foreach (Transform child in go.transform) AwakeTree(child.gameObject);
		}

		internal static void StopCoroutinesIn(GameObject go)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true)) b.coroutines.Clear();
		}

		/// <summary>The most-derived declaration of the message wins, private ones included.</summary>
		static void Send(MonoBehaviour b, string message)
		{
			if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method)) {
				for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[(b.GetType(), message)] = method;
			}
			if (method != null) Guard(() => method.Invoke(b, null));
		}

		/// <summary>An exception is logged and the frame goes on.</summary>
		internal static void Guard(Action action)
		{
			try {
				action();
			} catch (Exception e) {
				Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		internal static void Step(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more) {
				c.owner.coroutines.Remove(c);
				return;
			}
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = Time.time + (wait != null ? wait.seconds : 0);
			c.resumeFrame = Time.frameCount + 1;
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!(obj is null)) destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			obj.destroyed = true;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				go.transform.parent?.children.Remove(go.transform);
				foreach (Component c in go.components) {
					c.destroyed = true;
					(c as MonoBehaviour)?.coroutines.Clear();
				}
				objects.Remove(go);
			} else if (obj is Component c) {
				(c as MonoBehaviour)?.coroutines.Clear();
				c.gameObject.components.Remove(c);
			}
		}

		internal static Object Clone(Object original)
		{
			if (original is GameObject go) return CloneTree(go);
			Object copy = (Object)Activator.CreateInstance(original.GetType());
			CopyFields(original, copy, o => o);
			copy.name = original.name;
			return copy;
		}

		/// <summary>Copies the hierarchy; references into the original hierarchy point into the copy.</summary>
		static GameObject CloneTree(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			bool wasRunning = running;
			running = false;
			GameObject copy = CopyNodes(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList()) {
				CopyFields(pair.Key, pair.Value, o => map.TryGetValue(o, out Object mapped) ? mapped : o);
			}
			running = wasRunning;
			AwakeTree(copy);
			return copy;
		}

		static GameObject CopyNodes(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.SetActiveQuietly(original.activeSelf);
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components.Skip(1)) {
				Component cc = (Component)Activator.CreateInstance(c.GetType());
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			if (parent != null) copy.transform.SetParent(parent, false);
			foreach (Transform child in original.transform) CopyNodes(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Serialized fields: public or [SerializeField] ones, and an engine type's own fields.</summary>
		static void CopyFields(object from, object to, Func<Object, Object> remap)
		{
			for (Type t = from.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly || !(from is Object);
					if (serialized && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) {
						f.SetValue(to, CopyValue(f.GetValue(from), remap));
					}
				}
			}
		}

		static object CopyValue(object value, Func<Object, Object> remap)
		{
			switch (value) {
				case null: return null;
				case Object o: return remap(o);
				case string _: return value;
				case Array array:
					Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
					for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), remap), i);
					return newArray;
				case IList list:
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CopyValue(item, remap));
					return newList;
				case IDictionary dict:
					var newDict = (IDictionary)Activator.CreateInstance(value.GetType());
					foreach (DictionaryEntry e in dict) newDict[e.Key] = CopyValue(e.Value, remap);
					return newDict;
				case Events.UnityEventBase _: return Activator.CreateInstance(value.GetType());
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			object copy = Activator.CreateInstance(type);
			CopyFields(value, copy, remap);
			return copy;
		}
	}
}
