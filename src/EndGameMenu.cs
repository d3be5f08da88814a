using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown after a game over. Restart or home runs only once the menu is fully hidden.
/// </summary>
public class EndGameMenu : GameMenu {

	public Text scoreText;
	public Text bestScoreText;

	private bool restart;

	private void Start() {
		base.Start();

		gameObject.SetActive(false);
	}

	public override void Show() {
		gameObject.SetActive(true);

		scoreText.text = GameState.instance.Score.ToString();
		bestScoreText.text = PlayerProfile.instance.BestScore.ToString();

		base.Show();
	}

	protected override void OnHidden() {
		if (restart) {
			GameController.instance.Restart();
		} else {
			GameController.instance.EndGame();
		}

		gameObject.SetActive(false);
	}

	private void Hide(bool restart) {
		this.restart = restart;

		// As in PauseMenu: if an ad will show, hiding waits for AdClosed.
		bool willShowAd = AdsManager.instance.CanShowAd(AdClosed);

		animating = true;
		if (!willShowAd) {
			Hide();
		}
	}

	private void AdClosed() {
		Hide();
	}

	public void OnRestart() {
		if (animating) {
			return;
		}

		Hide(true);
	}

	public void OnHome() {
		if (animating) {
			return;
		}

		Hide(false);
	}
}
