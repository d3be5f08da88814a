/*
 * In-game display of elapsed time and collected stars, driven by GameState events. Start
 * subscribes to state changes and deactivates the object. OnStateChanged shows the display on
 * leaving Ready or Tutorial and hides it on Ready. It fades the pause button in while running and
 * out when paused or ended. Text follows GameState change events only while the object is active.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

// game ui
public class GameUI : GameMenu {

	public Text timeText;
	public Text starsText;

	public Button pauseButton;

	private GameState gameState;


	private void Start () {
		base.Start ();

		gameState = GameState.instance;

		GameState.StateChangedListeners += OnStateChanged;

		gameObject.SetActive (false);
	}
	
	private void OnStateChanged (GameState.States state) {
		// Outside Ready and Tutorial, a display that is inactive or still mostly transparent is
		// shown first, and that call replaces the per-state handling below.
		if (state != GameState.States.Ready && state != GameState.States.Tutorial) { 
			if (!gameObject.activeSelf || canvasGroup.alpha < 0.9f) {
				Show ();
				return;
			}
		}

		if (state == GameState.States.Running) {
			ShowPauseButton ();
		} else if (state == GameState.States.Ready) {
			Hide ();
		} else if (state == GameState.States.Paused || state == GameState.States.Ended) {
			HidePauseButton ();
		} else {
			Show ();
		}
	}

	public override void Show() {
		gameObject.SetActive(true);

		UpdateUI();

		// Restores the pause button to opaque and full size, since an earlier HidePauseButton may
		// have left it faded and shrunk.
		OnPauseButtonAlphaChange(1);
		pauseButton.gameObject.transform.localScale = Vector3.one;

		base.Show();
	}
	
	protected override void OnHidden() {
		gameObject.SetActive(false);
	}


	public void OnPause() {
		if (gameState.State == GameState.States.Running) {
			GameController.instance.Pause();
		} else if (gameState.State == GameState.States.Paused) {
			GameController.instance.Resume();
		}
	}

	private void OnEnable() {
		GameState.ChangedListeners += UpdateUI;
	}

	private void OnDisable() {
		GameState.ChangedListeners -= UpdateUI;
	}

	private void OnDestroy() {
		GameState.StateChangedListeners -= OnStateChanged;
	}

	private void HidePauseButton() {
		// The fade tween runs on this object, so its onupdate calls OnPauseButtonAlphaChange here,
		// while the shrink to 0.3 scale runs on the button itself.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "onupdate", "OnPauseButtonAlphaChange", "ignoretimescale", true));
		
		iTween.ScaleTo(pauseButton.gameObject, iTween.Hash("scale", new Vector3(0.3f, 0.3f, 1), "time", 0.4f, "ignoretimescale", true));
	}
		
		private void ShowPauseButton() {
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.4f, "onupdate", "OnPauseButtonAlphaChange", "ignoretimescale", true));
			
			iTween.ScaleTo(pauseButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.4f, "ignoretimescale", true));

		}
		
		private void OnPauseButtonAlphaChange(float alpha) {
		pauseButton.image.color = new Color(pauseButton.image.color.r, pauseButton.image.color.g, pauseButton.image.color.b, alpha);
	}
	
	private void UpdateUI () {
			timeText.text = FormatTime (gameState.CurrentTime);

			starsText.text = gameState.StarsCollected.ToString ();
	}

	/// <summary>
	/// Builds minutes and zero-padded seconds from gameState.CurrentTime; for example, 125 gives 2
	/// and 05, shown as 2:05.
	/// </summary>
	private string FormatTime (int seconds) {
		var s = new StringBuilder ();
		s.Append (Mathf.FloorToInt (gameState.CurrentTime / 60));
		s.Append (":");
		s.Append ((gameState.CurrentTime % 60).ToString ("00"));
		
		return s.ToString ();
	}

}
