using UnityEngine;

/// <summary>
/// A message that starts hidden and is closed by its button.
/// </summary>
public class PopUp : GameMenu {

	private void Start() {
		base.Start();

		gameObject.SetActive(false);
	}

	public override void Show() {
		gameObject.SetActive(true);

		base.Show();
	}

	protected override void OnHidden() {
		gameObject.SetActive(false);
	}

	public void OnClose() {
		if (animating) {
			return;
		}

		Hide();
	}
}
