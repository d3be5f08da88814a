using UnityEngine;

/// <summary>
/// Singleton that plays the chosen plane's engine loop and the power-up sounds; silent while
/// Settings.SoundEnabled is false.
/// </summary>
public class SoundController : MonoBehaviour
{
	public static SoundController instance;

	public AudioSource effectsSource;
	public AudioClip shieldClip;

	private AudioSource engine;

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
	/// The sound setting can change at any time, so the engine follows it every frame.
	/// </summary>
	void Update ()
	{
		UpdateEngine ();
	}

	void UpdateEngine ()
	{
		if (engine == null) {
			return;
		}
		bool soundEnabled = Settings.instance.SoundEnabled;
		if (soundEnabled && !engine.isPlaying) {
			engine.Play ();
		} else if (!soundEnabled && engine.isPlaying) {
			engine.Stop ();
		}
	}

	/// <summary>
	/// Stops the previous plane's engine and loops the new one.
	/// </summary>
	public void SetPlaneEngine (AudioSource engine)
	{
		if (this.engine != null && this.engine != engine) {
			this.engine.Stop ();
		}
		this.engine = engine;
		engine.loop = true;
		UpdateEngine ();
	}

	/// <summary>
	/// Tags other than "Shield" have no sound.
	/// </summary>
	public void PlayPowerUpCollected (string tag)
	{
		if (!Settings.instance.SoundEnabled) {
			return;
		}
		AudioClip clip = tag == "Shield" ? shieldClip : null;
		if (clip != null) {
			effectsSource.PlayOneShot (clip);
		}
	}
}
