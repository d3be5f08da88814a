using UnityEngine;

/// <summary>
/// Singleton for the player's options, kept in PlayerPrefs.
/// </summary>
public class Settings : MonoBehaviour
{
	/// <summary>
	/// StateButton.StateId takes the integer value, so the order must stay as it is.
	/// </summary>
	public enum InputTypes
	{
		Standard,
		Buttons,
		Touch,
		Joystick
	}

	public delegate void OnInputChanged (InputTypes inputType);
	public static event OnInputChanged InputChangedListeners;
	public static Settings instance;

	private const string INPUT_TYPE = "inputType";
	private const string SOUND_ENABLED = "soundEnabled";
	private const string SHOW_TUTORIAL = "showTutorial";

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public InputTypes InputType {
		get { return (InputTypes)PlayerPrefs.GetInt (INPUT_TYPE, (int)InputTypes.Touch); }
		set {
			PlayerPrefs.SetInt (INPUT_TYPE, (int)value);
			PlayerPrefs.Save ();
			if (InputChangedListeners != null) {
				InputChangedListeners (value);
			}
		}
	}

	public bool SoundEnabled {
		get { return PlayerPrefs.GetInt (SOUND_ENABLED, 1) == 1; }
	}

	public void ToggleSoundEnabled ()
	{
		PlayerPrefs.SetInt (SOUND_ENABLED, SoundEnabled ? 0 : 1);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// True until TutorialShowed is called once.
	/// </summary>
	public bool ShowTutorial {
		get { return PlayerPrefs.GetInt (SHOW_TUTORIAL, 1) == 1; }
	}

	public void TutorialShowed ()
	{
		PlayerPrefs.SetInt (SHOW_TUTORIAL, 0);
		PlayerPrefs.Save ();
	}
}
