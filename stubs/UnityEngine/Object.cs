// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): a plain headless version that lets the game's scripts run; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Object does not overload ==, so a destroyed object still compares unequal to null here,
	/// unlike Unity, where it compares equal.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		/// <summary>
		/// The object is destroyed at once, and OnDestroy is sent straight away; Unity delays
		/// destruction until after the current Update loop.
		/// </summary>
		public static void Destroy (Object obj) { Engine.Destroy (obj); }
		/// <summary>
		/// Empty body: the object is not marked in any way, unlike Unity, which keeps it through
		/// scene loads.
		/// </summary>
		public static void DontDestroyOnLoad (Object obj) { }
		public static T Instantiate<T> (T original) where T : Object { return Engine.Instantiate (original); }
	}

	public class GameObject : Object
	{
		internal bool active = true;
		internal readonly List<Component> components = new List<Component> ();
		public string tag = "Untagged";

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			Type transformType = components.FirstOrDefault (t => typeof(Transform).IsAssignableFrom (t)) ?? typeof(Transform);
			Engine.Register (this);
			Engine.AddComponent (this, transformType);
			foreach (Type type in components.Where (t => !typeof(Transform).IsAssignableFrom (t))) {
				Engine.AddComponent (this, type);
			}
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) { Engine.SetActive (this, value); }
		public bool CompareTag (string tag) { return this.tag == tag; }
		public T AddComponent<T> () where T : Component { return (T)Engine.AddComponent (this, typeof(T)); }
		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		/// <summary>This object's components of type T, then its children's, inactive ones too.</summary>
		public T[] GetComponentsInChildren<T> ()
		{
			return components.OfType<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();
		}

		/// <summary>Calls the named method, private ones too, on every component of this object.</summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component component in components.ToArray ()) {
				Engine.Send (component, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public bool CompareTag (string tag) { return owner.CompareTag (tag); }
		public T GetComponent<T> () { return owner.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T> (); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { Engine.SetEnabled (this, value); } }
		public bool isActiveAndEnabled { get { return isEnabled && !destroyed && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSent;

		public void Invoke (string methodName, float time) { Engine.AddInvoke (this, methodName, time); }
		public void CancelInvoke (string methodName) { Engine.CancelInvoke (this, methodName); }

		public Coroutine StartCoroutine (string methodName)
		{
			MethodInfo method = Engine.FindMethod (GetType (), methodName);
			return Engine.StartCoroutine (this, (IEnumerator)method.Invoke (this, null), methodName);
		}

		public void StopCoroutine (string methodName) { Engine.StopCoroutines (this, methodName); }
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 eulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent (value); } }

		public void SetParent (Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			}
			parentTransform = newParent;
			if (newParent != null) {
				newParent.children.Add (this);
			}
			position = world;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }

		/// <summary>World position: the parent's plus the local one (no rotation or scale is composed).</summary>
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion rotation {
			get { return Quaternion.Euler (eulerAngles); }
			set { eulerAngles = value.eulerAngles; }
		}
	}

	/// <summary>UI objects: the position is in screen pixels and rect is centred on it.</summary>
	public class RectTransform : Transform
	{
		public Rect rect = new Rect (-50, -50, 100, 100);
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored; Unity adds the required component when the script is added.
		/// </summary>
		public RequireComponent (Type type) { }
	}
}
