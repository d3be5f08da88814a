// The start's frame loop and screen: runs the scene's frames for typed lines and prints what shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Session
{
	public const string Help = "commands: wait SECONDS, click BUTTON, touch X Y, drag X Y, release, back, quit";

	private Vector2 pointer;

	/// <summary>A new start of the app: a fresh engine, the scene and its first frame.</summary>
	public Session ()
	{
		// The engine is reset before the scene is built into it, and one frame is stepped so that
		// the first Screen call already reflects a frame having run.
		Engine.Reset ();
		Scene.Build ();
		Engine.Step ();
	}

	/// <summary>Runs one typed line and returns the screen after it; null for quit.</summary>
	public string Do (string line)
	{
		// Splitting on single spaces with empty entries removed collapses runs of spaces, so
		// "touch   360 640" gives three words; a blank line gives no words, an empty command, and
		// so the help text.
		string[] words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words [0] : "";
		string argument = string.Join (" ", words.Skip (1));
		float x = 0, y = 0;
		// A point needs exactly three words with both numbers in invariant format: "touch 1,5 3"
		// fails and falls through to the help text.
		bool point = words.Length == 3 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse (words [2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
		float seconds;
		if (command == "quit") {
			Engine.Quit ();
			return null;
		} else if (command == "wait" && float.TryParse (argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Engine.Run (seconds);
		} else if (command == "click") {
			// A menu covers those beneath it: only the topmost one that shows takes clicks.
			GameMenu top = Scene.Menus.FirstOrDefault (m => m.gameObject.activeInHierarchy);
			Button button = top == null ? null
				: top.GetComponentsInChildren<Button> ().FirstOrDefault (b => b.name == argument && b.gameObject.activeInHierarchy);
			if (button == null) {
				// A failed click steps no frame; it only names the menu searched and shows the
				// screen as it was.
				return "no button '" + argument + "' shows" + (top == null ? "" : " in [" + top.name + "], the topmost menu") + "\n" + Screen ();
			}
			// The button's listeners run directly, then one frame is stepped so their effects
			// appear in the returned screen.
			button.onClick.Invoke ();
			Engine.Step ();
		} else if ((command == "touch" || command == "drag") && point) {
			// A touch is a new press: one held before is lifted for a frame first.
			if (command == "touch" && Input.GetMouseButton (0)) {
				// Input.Set raises the down flag only for pressed && !held, so without this lifted
				// frame a second touch would read as a drag. A drag while nothing is held does set
				// down, acting as a press.
				Engine.SetMouse (pointer, false);
				Engine.Step ();
			}
			pointer = new Vector2 (x, y);
			Engine.SetMouse (pointer, true);
			Engine.Step ();
		} else if (command == "release") {
			// The release happens where the last touch or drag left the pointer.
			Engine.SetMouse (pointer, false);
			Engine.Step ();
		} else if (command == "back") {
			Engine.PressKey (KeyCode.Escape);
			Engine.Step ();
		} else {
			// Unknown or malformed commands step no frame.
			return Help + "\n" + Screen ();
		}
		return Screen ();
	}

	public string Screen ()
	{
		StringBuilder screen = new StringBuilder ();
		GameState state = GameState.instance;
		Player plane = GameController.instance.player;
		screen.AppendFormat (CultureInfo.InvariantCulture, "t={0:F1}s  state {1}  time {2}s  stars {3}  score {4}\n",
			Time.time, state.State, state.CurrentTime, state.StarsCollected, state.Score);
		screen.AppendFormat (CultureInfo.InvariantCulture, "plane {0} at ({1:F0}, {2:F0}) heading {3:F0}°{4}{5}{6}\n",
			plane.name, plane.transform.position.x, plane.transform.position.y, Mathf.Repeat (plane.transform.eulerAngles.z + 90, 360),
			plane.shield.activeSelf ? "  shield" : "", plane.Active ? "" : "  hit", plane.GetComponent<PlayerTrail> ().trailLeft.isPlaying ? "" : "  no trail");
		screen.AppendFormat ("missiles {0}  stars {1}  power-ups {2}  indicators {3}  clouds {4}\n",
			Count ("missile", "fast missile"), Count ("star"), Count ("shield"),
			Count ("star indicator", "power-up indicator", "missile indicator"), Count ("cloud", "big cloud"));
		foreach ((string kind, string[] pools) in new[] { ("star", new[] { "star" }), ("missile", new[] { "missile", "fast missile" }), ("power-up", new[] { "shield" }) }) {
			// The nearest object is chosen by world distance to the plane and then printed in
			// screen pixels; one at the camera's own x and y maps to the screen's centre, (360,
			// 640) at 720×1280.
			GameObject nearest = Pooled (pools).OrderBy (o => Vector3.Distance (o.transform.position, plane.transform.position)).FirstOrDefault ();
			if (nearest != null) {
				Vector3 point = CameraController.instance.Camera.WorldToScreenPoint (nearest.transform.position);
				screen.AppendFormat (CultureInfo.InvariantCulture, "nearest {0} on the screen at ({1:F0}, {2:F0})\n", kind, point.x, point.y);
			}
		}
		// Only a looping source still playing is named. PlayOneShot never sets isPlaying, so
		// one-shot sounds never show here.
		AudioSource engine = Engine.FindAll<AudioSource> ().FirstOrDefault (a => a.isPlaying && a.loop);
		if (engine != null) {
			screen.AppendLine ("sound playing: " + engine.clip.name);
		}
		// Every active menu is listed, not just the one that takes clicks.
		foreach (GameMenu menu in Scene.Menus.Where (m => m.gameObject.activeInHierarchy)) {
			screen.AppendLine ("[" + menu.name + "]");
			Describe (menu.transform, "  ", screen);
		}
		foreach (string report in Engine.TakeReports ()) {
			screen.AppendLine ("> " + report);
		}
		return screen.ToString ();
	}

	static int Count (params string[] pools)
	{
		return Pooled (pools).Count ();
	}

	/// <summary>The shown objects that the named pools handed out.</summary>
	static IEnumerable<GameObject> Pooled (params string[] pools)
	{
		// A name must equal a pool name exactly, and the object's direct parent must carry an
		// ObjectPool.
		return Engine.FindAll<GameObject> ().Where (o => pools.Contains (o.name) && o.transform.parent != null
			&& o.transform.parent.GetComponent<ObjectPool> () != null);
	}

	/// <summary>Texts, toggles and buttons that show, in the order the scene holds them.</summary>
	static void Describe (Transform parent, string indent, StringBuilder screen)
	{
		// activeSelf is enough because recursion only enters children that passed this same check.
		foreach (Transform child in Children (parent).Where (c => c.gameObject.activeSelf)) {
			GameObject shown = child.gameObject;
			List<string> parts = new List<string> ();
			Text text = shown.GetComponent<Text> ();
			if (text != null) {
				parts.Add (shown.name + ": " + text.text);
			}
			ToggleButton toggle = shown.GetComponent<ToggleButton> ();
			StateButton state = shown.GetComponent<StateButton> ();
			if (shown.GetComponent<Button> () != null) {
				parts.Add ("(" + shown.name + ")" + (toggle != null ? (toggle.Toggled ? " on" : " off") : "")
					+ (state != null ? " " + state.states [state.StateId].name : ""));
			}
			if (shown.GetComponent<PlaneChooser> () != null) {
				PlaneChooser chooser = shown.GetComponent<PlaneChooser> ();
				// The plane number is shown 1-based.
				parts.Add ("plane " + (chooser.CurrentPlaneId + 1) + ": " + chooser.CurrentPlane.name + (chooser.CurrentPlane.GetComponent<PlaneShopItem> ().available ? "" : " (locked)"));
			}
			// What lies off the screen's width, as tutorial boards slid aside, does not show.
			if (parts.Count > 0 && child.position.x >= 0 && child.position.x <= UnityEngine.Screen.width) {
				screen.AppendLine (indent + string.Join ("  ", parts));
			}
			// Toggle and state buttons are printed whole on one line, so their inner children are
			// not visited. Plain buttons are visited, which lists their Text children too.
			if (toggle == null && state == null) {
				Describe (child, indent, screen);
			}
		}
	}

	static IEnumerable<Transform> Children (Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++) {
			yield return parent.GetChild (i);
		}
	}
}
