// Stand-in for Unity's UI, events and social-platform namespaces (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SocialPlatforms): what the game's menus use; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction> ();
		public void AddListener (UnityAction action) { listeners.Add (action); }
		public void Invoke () { foreach (UnityAction action in listeners.ToArray ()) action (); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent ();
		public Image image { get { return GetComponent<Image> (); } }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The signed-in player of a social platform.</summary>
	public interface ILocalUser { }
}
