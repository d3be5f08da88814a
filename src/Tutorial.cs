/*
 * Paged tutorial that slides a content panel by one mask width per board, with a page counter and
 * previous and next buttons. Show resets to the first board. An optional delegate passed to Show
 * runs once when the hide animation ends. Pressing next on the last board hides the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : GameMenu {

	public GameObject[] tutorialBoards;
	public ToggleButton nextButton;
	public GameObject previousButton;
	public Text numberText;
	
	public RectTransform contentMask;
	public RectTransform content;

	private OnHiddenDelegate hiddenDelegate;

	private int currentBoardIndex;

	private void Start() {
		base.Start();
		
		gameObject.SetActive(false);
	}
	
	private void SetBoard(int boardIndex) {
		currentBoardIndex = boardIndex;

		// For example, a 400-wide mask on board index 2 slides the content to x -800.
		iTween.ValueTo(gameObject, iTween.Hash("from", content.localPosition.x, "to", -currentBoardIndex * contentMask.rect.width, "time", 0.2f, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "SetContentX", "ignoretimescale", true));
			
		numberText.text = string.Format ("{0}/{1}", currentBoardIndex + 1, tutorialBoards.Length);

		previousButton.SetActive (currentBoardIndex > 0);
		// The next button is toggled on the last board, where pressing it closes the tutorial.
		nextButton.Toggled = currentBoardIndex == tutorialBoards.Length - 1;
	}

	private void SetContentX(float x) {
		content.localPosition = new Vector3(x, content.localPosition.y, content.localPosition.z);
	}

	public void Show(OnHiddenDelegate hiddenDelegate) {
		this.hiddenDelegate = hiddenDelegate;

		Show ();
	}

	public override void Show() {
		gameObject.SetActive(true);
		
		SetContentX (0);
		SetBoard (0);

		base.Show();
	}
	
	protected override void OnHidden() {
		if (hiddenDelegate != null) {
			hiddenDelegate ();
		}
		// Cleared so that a later Show without a delegate does not call the old one.
		hiddenDelegate = null;

		gameObject.SetActive(false);
	}

	public void OnNext() {
		if (animating) {
			return;
		}

		if (currentBoardIndex < tutorialBoards.Length - 1) {
			SetBoard(currentBoardIndex + 1);
		} else {
			Hide();
		}
	}
	
	public void OnPrevious() {
		if (animating) {
			return;
		}

		if (currentBoardIndex > 0) {
			SetBoard(currentBoardIndex - 1);
		}
	}

	public delegate void OnHiddenDelegate();
}
