/*
 * Pause menu shown when GameState enters Paused. Restart and Home first ask AdsManager whether an
 * ad will play. If one will, the hide waits for AdClosed; otherwise it starts at once. The chosen
 * command runs in OnHidden after the hide animation and resumes, restarts or ends the game.
 */
using UnityEngine;
using System.Collections;

public class PauseMenu : GameMenu {

	public OptionsMenu optionsMenu;

	private enum Commands {Resume, Restart, Exit, None};
	private Commands hideCommand;

	// Use this for initialization
	private void Start() {
		base.Start();

		GameState.StateChangedListeners += OnStateChanged;

		gameObject.SetActive(false);
	}

	private void OnDestroy() {
		GameState.StateChangedListeners -= OnStateChanged;
	}

	private void OnStateChanged(GameState.States state) {
		if (state == GameState.States.Paused) {
			Show();
		}
	}
	
	public override void Show() {
		gameObject.SetActive(true);

		base.Show();
	}
	
	protected override void OnHidden() {
		// hideCommand starts as Resume, the enum's first value, so a hide with no command set
		// resumes the game.
		if (hideCommand == Commands.Resume) {
			GameController.instance.Resume();
		} else if (hideCommand == Commands.Restart) {
			GameController.instance.Restart();
		} else if (hideCommand == Commands.Exit) {
			GameController.instance.EndGame();
		}

		gameObject.SetActive(false);
	}

	private void Hide(Commands command) {
		bool willShowAd = AdsManager.instance.CanShowAd(AdClosed);
		
		hideCommand = command;

		// Set before any ad plays, so button presses are ignored until the menu is gone.
		animating = true;
		if (!willShowAd) {
			Hide();
		}
	}
		
		private void AdClosed() {
			Hide();
		}

	private IEnumerator HideDelayed(float waitTime) {
		float pauseEndTime = Time.realtimeSinceStartup + waitTime;
		while (Time.realtimeSinceStartup < pauseEndTime) {
			yield return 0;
		}

		Hide();
	}

	public void OnResume() {
		if (animating) {
			return;
		}

		hideCommand = Commands.Resume;
		Hide();
	}

	public void OnRestart() {
		if (animating) {
			return;
		}

		Hide(Commands.Restart);
	}

	public void OnHome() {
		if (animating) {
			return;
		}

		Hide(Commands.Exit);
	}

	public void OnOptions() {
		if (animating) {
			return;
		}

		optionsMenu.Show();
	}
}
