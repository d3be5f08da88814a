// Stand-in for the Unity engine's player loop: scene loading, messages, frames, Invoke, coroutines and 2D
// trigger contacts, run headless. Not part of Unity's API: the start drives it to play the game's scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		private static List<GameObject> objects = new List<GameObject> ();
		private static List<Component> components = new List<Component> ();
		private static List<Invocation> invocations = new List<Invocation> ();
		private static List<Coroutine> coroutines = new List<Coroutine> ();
		private static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)> ();
		private static List<string> reports = new List<string> ();
		private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		private static bool loading;
		private static float fixedTime;

		/// <summary>Exceptions thrown by the scripts' messages: logged and passed over, as the engine does.</summary>
		public static readonly List<string> Errors = new List<string> ();

		private class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		/// <summary>Clears every object and static script state, as a new start of the app would.</summary>
		public static void Reset ()
		{
			objects.Clear ();
			components.Clear ();
			invocations.Clear ();
			coroutines.Clear ();
			contacts.Clear ();
			reports.Clear ();
			Errors.Clear ();
			Time.Reset ();
			fixedTime = 0;
			Input.Reset ();
			PlayerPrefs.Reload ();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()
				.Where (a => a.GetName ().Name == "Game" || a.GetName ().Name == "Stubs")) {
				foreach (Type type in assembly.GetTypes ().Where (t => !t.IsGenericTypeDefinition)) {
					foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
						if (!field.IsLiteral && !field.IsInitOnly && (typeof(Delegate).IsAssignableFrom (field.FieldType) || field.FieldType == type)) {
							field.SetValue (null, null);
						}
					}
				}
			}
		}

		/// <summary>Builds a scene: Awake and OnEnable run after build has wired every field, before any Start.</summary>
		public static void LoadScene (Action build)
		{
			loading = true;
			try {
				build ();
			} finally {
				loading = false;
			}
			foreach (GameObject gameObject in objects.ToArray ()) {
				Activate (gameObject, false);
			}
		}

		public static void Report (string line) { reports.Add (line); }

		public static List<string> TakeReports ()
		{
			List<string> taken = new List<string> (reports);
			reports.Clear ();
			return taken;
		}

		public static void SetMouse (Vector2 position, bool held) { Input.Set (position, held); }
		public static void PressKey (KeyCode key) { Input.Press (key); }
		public static void Quit () { PlayerPrefs.Save (); }

		/// <summary>The active objects and components of type T.</summary>
		public static List<T> FindAll<T> ()
		{
			IEnumerable<Object> all = objects.Cast<Object> ().Concat (components);
			return all.Where (o => !o.destroyed && Owner (o).activeInHierarchy).OfType<T> ().ToList ();
		}

		private static GameObject Owner (Object o) { return o as GameObject ?? ((Component)o).owner; }

		public static void Run (float seconds)
		{
			for (int i = Mathf.RoundToInt (seconds / FrameTime); i > 0; i--) {
				Step ();
			}
		}

		/// <summary>One frame: fixed steps with trigger contacts, Start, Update, Invoke, coroutines, LateUpdate.</summary>
		public static void Step ()
		{
			// Unlike Unity, where realtimeSinceStartup follows the wall clock, here it advances by
			// exactly one frame time per Step, whatever the time scale is.
			Time.realtimeSinceStartup += FrameTime;
			Time.unscaledDeltaTime = FrameTime;
			float delta = FrameTime * Time.timeScale;
			fixedTime += delta;
			// No Time.maximumDeltaTime cap limits how many fixed steps one frame may run, unlike
			// Unity, so a large timeScale runs every owed step in the same frame.
			while (fixedTime >= Time.fixedDeltaTime) {
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				// FixedUpdate reaches only started scripts, and Start is sent after the fixed
				// steps, so a new script's first FixedUpdate comes one frame later here; in Unity,
				// Start runs before the first FixedUpdate.
				Broadcast ("FixedUpdate");
				CheckContacts ();
			}
			Time.deltaTime = delta;
			Time.time += delta;
			Time.frameCount++;
			foreach (MonoBehaviour behaviour in Behaviours ().Where (b => !b.started)) {
				if (behaviour.isActiveAndEnabled && behaviour.awoken) {
					behaviour.started = true;
					Send (behaviour, "Start", null);
				}
			}
			Broadcast ("Update");
			foreach (Invocation invocation in invocations.Where (i => i.time <= Time.time).OrderBy (i => i.time).ToArray ()) {
				// An inactive object's Invoke still comes due; only a destroyed one's is dropped, in Destroy.
				invocations.Remove (invocation);
				Send (invocation.target, invocation.method, null);
			}
			foreach (Coroutine coroutine in coroutines.ToArray ()) {
				if (coroutine.owner.isActiveAndEnabled && coroutine.Ready ()) {
					Advance (coroutine);
				}
			}
			Broadcast ("LateUpdate");
			Input.EndFrame ();
		}

		private static IEnumerable<MonoBehaviour> Behaviours () { return components.OfType<MonoBehaviour> ().ToArray (); }

		private static void Broadcast (string message)
		{
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (behaviour.started && behaviour.isActiveAndEnabled) {
					Send (behaviour, message, null);
				}
			}
		}

		internal static MethodInfo FindMethod (Type type, string name)
		{
			MethodInfo method;
			if (!methods.TryGetValue ((type, name), out method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType) {
					method = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length <= 1);
				}
				methods [(type, name)] = method;
			}
			return method;
		}

		/// <summary>Calls a message by name on the most derived class that has it; a missing one is skipped.</summary>
		internal static void Send (Component target, string message, object value)
		{
			MethodInfo method = FindMethod (target.GetType (), message);
			if (method == null) {
				return;
			}
			try {
				object result = method.Invoke (target, method.GetParameters ().Length == 0 ? null : new[] { value });
				if (result is IEnumerator && target is MonoBehaviour) {
					StartCoroutine ((MonoBehaviour)target, (IEnumerator)result, message);
				}
			} catch (TargetInvocationException e) {
				string error = target.GetType ().Name + "." + message + ": " + e.InnerException;
				Errors.Add (error);
				Console.Error.WriteLine (error);
			}
		}

		internal static void Register (GameObject gameObject) { objects.Add (gameObject); }

		internal static Component AddComponent (GameObject gameObject, Type type)
		{
			Component component = (Component)Activator.CreateInstance (type, true);
			component.owner = gameObject;
			gameObject.components.Add (component);
			components.Add (component);
			Activate (gameObject, false);
			return component;
		}

		internal static void SetActive (GameObject gameObject, bool value)
		{
			if (gameObject.active == value) {
				return;
			}
			bool wasActive = gameObject.activeInHierarchy;
			if (!value) {
				Deactivate (gameObject);
			}
			gameObject.active = value;
			if (value && !wasActive) {
				Activate (gameObject, true);
			}
		}

		/// <summary>Awake the first time, then OnEnable, for the object and its active children.</summary>
		private static void Activate (GameObject gameObject, bool children)
		{
			if (loading || !gameObject.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour> ().ToArray ()) {
				if (!behaviour.awoken && gameObject.activeInHierarchy) {
					behaviour.awoken = true;
					Send (behaviour, "Awake", null);
				}
				if (behaviour.isActiveAndEnabled && !behaviour.enableSent) {
					behaviour.enableSent = true;
					Send (behaviour, "OnEnable", null);
				}
			}
			if (children) {
				foreach (Transform child in gameObject.transform.children.ToArray ()) {
					Activate (child.gameObject, true);
				}
			}
		}

		/// <summary>OnDisable for the object and its children; their coroutines stop, as the engine does.</summary>
		private static void Deactivate (GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour> ().ToArray ()) {
				Disable (behaviour);
			}
			foreach (Transform child in gameObject.transform.children.ToArray ()) {
				Deactivate (child.gameObject);
			}
		}

		private static void Disable (MonoBehaviour behaviour)
		{
			StopCoroutines (behaviour, null);
			if (behaviour.enableSent) {
				behaviour.enableSent = false;
				Send (behaviour, "OnDisable", null);
			}
		}

		internal static void SetEnabled (Behaviour behaviour, bool value)
		{
			if (behaviour.isEnabled == value) {
				return;
			}
			MonoBehaviour script = behaviour as MonoBehaviour;
			if (!value && script != null) {
				// Disabling only the script stops its coroutines here, and coroutines of a
				// disabled script are also skipped in Step; Unity keeps them running until the
				// GameObject is deactivated or the script is destroyed.
				Disable (script);
			}
			behaviour.isEnabled = value;
			if (value && script != null) {
				Activate (behaviour.owner, false);
			}
		}

		internal static void Destroy (Object obj)
		{
			if (obj == null || obj.destroyed) {
				return;
			}
			GameObject gameObject = obj as GameObject;
			if (gameObject == null) {
				Component component = (Component)obj;
				if (component is MonoBehaviour) {
					Disable ((MonoBehaviour)component);
					Send (component, "OnDestroy", null);
				}
				component.destroyed = true;
				component.owner.components.Remove (component);
				components.Remove (component);
				invocations.RemoveAll (i => i.target == component);
				return;
			}
			Deactivate (gameObject);
			foreach (Transform child in gameObject.transform.children.ToArray ()) {
				Destroy (child.gameObject);
			}
			gameObject.transform.parent = null;
			foreach (Component component in gameObject.components.ToArray ()) {
				Destroy (component);
			}
			gameObject.destroyed = true;
			objects.Remove (gameObject);
		}

		/// <summary>
		/// Copies a GameObject with its children and components. Scripts get their public fields, engine
		/// components all of theirs; references inside the copied hierarchy point at the copies.
		/// </summary>
		internal static T Instantiate<T> (T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).owner;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object> ();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = Copy (source, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies.Where (p => p.Key is Component)) {
				CopyFields (pair.Key, pair.Value, copies);
			}
			loading = wasLoading;
			Activate (copy, true);
			return (T)copies [original];
		}

		private static GameObject Copy (GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			// The copy keeps the source's name unchanged, unlike Unity, which appends "(Clone)" to
			// an instantiated object's name.
			GameObject copy = new GameObject (source.name, source.transform.GetType ());
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.SetParent (parent);
			copies [source] = copy;
			copies [source.transform] = copy.transform;
			foreach (Component component in source.components.Skip (1)) {
				copies [component] = AddComponent (copy, component.GetType ());
			}
			foreach (Transform child in source.transform.children) {
				Copy (child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		private static void CopyFields (Object source, Object copy, Dictionary<Object, Object> copies)
		{
			for (Type type = source.GetType (); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType) {
				bool engineType = type.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Unity also copies a script's private fields marked SerializeField, and the
					// copy gets its own serialized lists and arrays. Here those private fields are
					// skipped. A List, or an array whose elements are not Objects, is the same
					// instance in both copies.
					if (field.IsInitOnly || !(engineType || field.IsPublic)) {
						continue;
					}
					field.SetValue (copy, Remap (field.GetValue (source), copies));
				}
			}
		}

		private static object Remap (object value, Dictionary<Object, Object> copies)
		{
			Object copy;
			if (value is Object && copies.TryGetValue ((Object)value, out copy)) {
				return copy;
			}
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom (array.GetType ().GetElementType ())) {
				Array copied = (Array)array.Clone ();
				for (int i = 0; i < copied.Length; i++) {
					copied.SetValue (Remap (array.GetValue (i), copies), i);
				}
				return copied;
			}
			return value;
		}

		internal static void AddInvoke (MonoBehaviour target, string method, float delay)
		{
			invocations.Add (new Invocation { target = target, method = method, time = Time.time + delay });
		}

		internal static void CancelInvoke (MonoBehaviour target, string method)
		{
			invocations.RemoveAll (i => i.target == target && i.method == method);
		}

		/// <summary>Runs the routine up to its first yield at once, as the engine does.</summary>
		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add (coroutine);
			Advance (coroutine);
			return coroutine;
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name)
		{
			foreach (Coroutine coroutine in coroutines.Where (c => c.owner == owner && (name == null || c.name == name)).ToArray ()) {
				coroutine.done = true;
				coroutines.Remove (coroutine);
			}
		}

		private static void Advance (Coroutine coroutine)
		{
			bool more;
			try {
				more = coroutine.routine.MoveNext ();
			} catch (Exception e) {
				Errors.Add (coroutine.name + ": " + e);
				Console.Error.WriteLine (coroutine.name + ": " + e);
				more = false;
			}
			if (!more || coroutine.done) {
				coroutine.done = true;
				coroutines.Remove (coroutine);
				return;
			}
			coroutine.frame = Time.frameCount;
			object current = coroutine.routine.Current;
			coroutine.wait = current as YieldInstruction;
			if (current is IEnumerator) {
				coroutine.wait = StartCoroutine (coroutine.owner, (IEnumerator)current, null);
			}
			WaitForSeconds seconds = coroutine.wait as WaitForSeconds;
			if (seconds != null) {
				coroutine.resumeTime = Time.time + seconds.seconds;
			}
		}

		/// <summary>Sends OnTriggerEnter2D to both sides when two active colliders' circles begin to overlap.</summary>
		private static void CheckContacts ()
		{
			// Any two active CircleCollider2D components count as a contact here. In Unity, one
			// side needs a Rigidbody2D, and OnTriggerStay2D and OnTriggerExit2D are sent as well;
			// here they never are.
			List<CircleCollider2D> colliders = components.OfType<CircleCollider2D> ().Where (c => c.isActiveAndEnabled).ToList ();
			contacts.RemoveWhere (c => !c.Item1.isActiveAndEnabled || !c.Item2.isActiveAndEnabled || !c.Item1.Touches (c.Item2));
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					CircleCollider2D a = colliders [i], b = colliders [j];
					if (a.isActiveAndEnabled && b.isActiveAndEnabled && a.Touches (b) && contacts.Add ((a, b))) {
						a.gameObject.SendMessage ("OnTriggerEnter2D", b);
						if (b.gameObject.activeInHierarchy) {
							b.gameObject.SendMessage ("OnTriggerEnter2D", a);
						}
					}
				}
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal YieldInstruction wait;
		internal float resumeTime;
		internal bool done;
		internal int frame;

		internal bool Ready ()
		{
			Coroutine inner = wait as Coroutine;
			return frame == Time.frameCount ? false : inner != null ? inner.done : !(wait is WaitForSeconds) || Time.time >= resumeTime;
		}
	}
}
