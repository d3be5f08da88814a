/*
 * Options menu for sound, input type, login and the tutorial, backed by Settings and
 * SocialController. Show registers OnBack with ScreenManager, so the back action closes an open
 * tutorial first and otherwise hides this menu. That delegate is removed again once the menu is
 * hidden. The login toggle and text follow SocialController login events only while the menu is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

//options menu
public class OptionsMenu : GameMenu {

	public ToggleButton soundButton;
	public StateButton inputButton;
	public ToggleButton loginButton;
	public Text loginText;
	public GameObject loginGroup;

	public Tutorial tutorial;

	void Start () {
		base.Start ();

		UpdateUI ();

		// The UI is filled in before deactivating so the controls are correct the first time the
		// menu is shown.
		gameObject.SetActive(false);
	}

	public void OnEnable() {
		SocialController.LoginChangedListeners += OnLoginChanged;
	}

	public void OnDisable() {
		SocialController.LoginChangedListeners -= OnLoginChanged;

	}

	private void OnLoginChanged(bool loggedIn) {
		loginButton.Toggled = loggedIn;

		// The label names the action the button would perform: log out while logged in, log in
		// otherwise.
		loginText.text = Dictionary.instance.Get (loggedIn ? Dictionary.LOG_OUT : Dictionary.LOG_IN);
	}

	public override void Show() {
		gameObject.SetActive(true);

		ScreenManager.instance.SetBackDelegate(OnBack);

		UpdateUI ();

		base.Show ();
	}

	private void OnBack() {
		if (tutorial.gameObject.activeSelf) {
			tutorial.Hide ();
		} else {
			ScreenManager.instance.RemoveBackDelegate(OnBack);
			Hide();
		}
	}

	private void UpdateUI () {
		soundButton.Toggled = Settings.instance.SoundEnabled;
		inputButton.StateId = (int)Settings.instance.InputType;
		OnLoginChanged (SocialController.instance.LoggedIn);
	}
	
	protected override void OnHidden() {
		// Removing the delegate here also covers hides started by OnClose, which do not pass
		// through OnBack.
		ScreenManager.instance.RemoveBackDelegate(OnBack);
		gameObject.SetActive(false);
	}

	public void OnClose() {
		if (animating) {
			return;
		}

		Hide();
	}
	
	public void OnSound() {
		if (animating) {
			return;
		}

		Settings.instance.ToggleSoundEnabled();
		soundButton.Toggled = Settings.instance.SoundEnabled;
	}

	public void OnLogin() {
		if (animating) {
			return;
		}

		if (SocialController.instance.LoggedIn) {
			SocialController.instance.Logout();
		} else {
			SocialController.instance.Login();
		}


	}

	public void OnTutorial() {
		if (animating) {
			return;
		}

		tutorial.Show();

	}

	public void OnInput() {
		if (animating) {
			return;
		}

		// Standard goes to Buttons, Buttons to Touch, Touch to Joystick, and Joystick back to Standard.
		if (Settings.instance.InputType == Settings.InputTypes.Standard) {
			Settings.instance.InputType = Settings.InputTypes.Buttons;
		} else if (Settings.instance.InputType == Settings.InputTypes.Buttons) {
			Settings.instance.InputType = Settings.InputTypes.Touch;
		} else if (Settings.instance.InputType == Settings.InputTypes.Touch) {
			Settings.instance.InputType = Settings.InputTypes.Joystick;
		} else {
			// Any other value, Joystick included, wraps back to Standard.
			Settings.instance.InputType = Settings.InputTypes.Standard;
		}

		// The button's state index is the integer value of the enum.
		inputButton.StateId = (int)Settings.instance.InputType;
	}
}
