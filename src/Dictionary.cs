using UnityEngine;

/// <summary>
/// Singleton holding the texts shown in the UI, by key.
/// </summary>
public class Dictionary : MonoBehaviour
{
	public const string LOG_IN = "LOG_IN";
	public const string LOG_OUT = "LOG_OUT";
	public static Dictionary instance;

	private static readonly System.Collections.Generic.Dictionary<string, string> texts = new System.Collections.Generic.Dictionary<string, string> {
		{ LOG_IN, "Log in" },
		{ LOG_OUT, "Log out" }
	};

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// A key with no text is returned as it is.
	/// </summary>
	public string Get (string key)
	{
		string text;
		return texts.TryGetValue (key, out text) ? text : key;
	}
}
