// Stand-in for the Unity engine's services and components that the game's scripts use (Time, Input, Screen,
// PlayerPrefs, Debug, Application, Camera, Canvas, CanvasGroup, ParticleSystem, Rigidbody2D, CircleCollider2D,
// AudioSource, RectTransformUtility): plain headless versions, nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount;

		internal static void Reset ()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}

	public enum KeyCode { Escape }

	public static class Screen
	{
		/// <summary>
		/// A fixed, writable size here, unlike Unity, where Screen.width and height are read-only
		/// and follow the actual display.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	/// <summary>One pointer (mouse or touch) and the keys pressed since the last frame.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		private static bool held, down, up;
		private static HashSet<KeyCode> keys = new HashSet<KeyCode> ();

		public static bool GetMouseButton (int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown (int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && up; }
		public static bool GetKeyDown (KeyCode key) { return keys.Contains (key); }

		internal static void Set (Vector2 position, bool pressed)
		{
			mousePosition = position;
			down |= pressed && !held;
			up |= !pressed && held;
			held = pressed;
		}

		internal static void Press (KeyCode key) { keys.Add (key); }

		internal static void EndFrame ()
		{
			down = up = false;
			keys.Clear ();
		}

		internal static void Reset ()
		{
			EndFrame ();
			held = false;
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>Kept in a JSON file in the folder that UNITY_PREFS_DIR names (else the user's data folder).</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath {
			get {
				string folder = Environment.GetEnvironmentVariable ("UNITY_PREFS_DIR");
				if (string.IsNullOrEmpty (folder)) {
					folder = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
				}
				return Path.Combine (folder, "playerprefs.json");
			}
		}

		private static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = File.Exists (FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (FilePath))
						: new Dictionary<string, string> ();
				}
				return values;
			}
		}

		internal static void Reload () { values = null; }

		public static bool HasKey (string key) { lock (Values) return Values.ContainsKey (key); }
		public static string GetString (string key, string defaultValue = "") { lock (Values) return Values.TryGetValue (key, out string v) ? v : defaultValue; }
		public static void SetString (string key, string value) { lock (Values) Values [key] = value; }
		public static int GetInt (string key, int defaultValue = 0) { return int.TryParse (GetString (key, null), out int v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { SetString (key, value.ToString ()); }

		public static void Save ()
		{
			lock (Values) {
				Directory.CreateDirectory (Path.GetDirectoryName (FilePath));
				File.WriteAllText (FilePath, JsonSerializer.Serialize (Values));
			}
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			// Messages print to standard error only when UNITY_DEBUG_LOG is "1"; Unity always
			// writes them to its console and log.
			if (Environment.GetEnvironmentVariable ("UNITY_DEBUG_LOG") == "1") {
				Console.Error.WriteLine (message);
			}
		}
	}

	public static class Application
	{
		/// <summary>
		/// Nothing is opened in this stub, only reported, unlike Unity, which opens the URL.
		/// </summary>
		public static void OpenURL (string url) { Engine.Report ("URL opened: " + url); }
	}

	/// <summary>Orthographic, looking down the z axis; the screen spans 2·orthographicSize world units in height.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect = (float)Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint (Vector3 point)
		{
			Vector3 p = transform.position;
			return new Vector3 (p.x + (point.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				p.y + (point.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z + point.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 point)
		{
			Vector3 p = transform.position;
			return new Vector3 (((point.x - p.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
				((point.y - p.y) / (2 * orthographicSize) + 0.5f) * Screen.height, point.z - p.z);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public float startRotation;
		public bool isPlaying = true;
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3 (value.x, value.y, transform.position.z); }
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal bool Touches (CircleCollider2D other)
		{
			return Vector2.Distance (transform.position, other.transform.position) < radius + other.radius;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name) { this.name = name; }
	}

	/// <summary>Nothing is heard: a sound played is reported for the start to print.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
			if (clip != null) {
				Engine.Report ("sound: " + clip.name);
			}
		}

		public void Stop () { isPlaying = false; }

		public void PlayOneShot (AudioClip clip)
		{
			Engine.Report ("sound: " + clip.name);
		}
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint (RectTransform rect, Vector2 screenPoint, Camera camera)
		{
			Vector2 local;
			ScreenPointToLocalPointInRectangle (rect, screenPoint, camera, out local);
			return rect.rect.Contains (local);
		}

		public static bool ScreenPointToLocalPointInRectangle (RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
		{
			// This stub ignores the camera and the rectangle's rotation and scale and always
			// returns true, whereas Unity projects the point through the camera onto the
			// rectangle's plane and returns false when it misses.
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}
}
