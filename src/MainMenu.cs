/*
 * Main menu showing the sound setting, best score and points, with buttons to play, open the
 * leaderboard, options and a social page. Every button handler returns early while the menu is
 * hiding. The PlayerProfile change subscription is removed in OnHidden once the hide animation
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

// main menu
public class MainMenu : GameMenu {

	public ToggleButton soundButton;
	
	public Text bestScoreText;
	public Text pointsText;

	public OptionsMenu optionsMenu;

	public PopUp loginImposiblePopUp;

	private ScreenManager screenManager;

	private void Start() {
		base.Start();

		screenManager = ScreenManager.instance;
		
		PlayerProfile.ChangedListeners += UpdateUI;

		UpdateUI();
	}
	
	public override void Show() {
		gameObject.SetActive(true);
		
		UpdateUI();

		PlayerProfile.ChangedListeners += UpdateUI;
		
		base.Show();
	}
	
	protected override void OnHidden() {
		PlayerProfile.ChangedListeners -= UpdateUI;

		gameObject.SetActive(false);
	}

	public void OnPlay() {
		if (animating) {
			return;
		}

		screenManager.StartNewGame();
	}

	public void OnFacebook() {
		if (animating) {
			return;
		}

		Application.OpenURL("https://www.facebook.com/ExampleStudio");
	}

	public void OnLeaderboard() {
		if (animating) {
			return;
		}

		// When SocialController reports that login cannot happen, a popup is shown instead of the
		// leaderboard.
		if (SocialController.instance.IsLoginImposible()) {
			loginImposiblePopUp.Show();
		} else {
			SocialController.instance.ShowLeaderboard();
		}
	}
	
	public void OnOptions() {
		if (animating) {
			return;
		}

		optionsMenu.Show();
	}

	public void OnSound() {
		if (animating) {
			return;
		}

		Settings.instance.ToggleSoundEnabled();

		// Refreshes right away so the toggle shows the new setting.
		UpdateUI();
	}

	private void UpdateUI() {


		Debug.Log ("main menu update ui");
		soundButton.Toggled = Settings.instance.SoundEnabled;

		bestScoreText.text = PlayerProfile.instance.BestScore.ToString();
		pointsText.text = PlayerProfile.instance.Points.ToString();
	}

}
