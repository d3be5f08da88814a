/*
 * Splash screen that starts hiding hideDelay seconds after Start and deactivates itself when the
 * hide animation ends.
 */
using UnityEngine;

public class SplashScreen : GameMenu {

	public float hideDelay = 2;
	
	// Use this for initialization
	private void Start() {
		base.Start();

		Invoke("Hide", hideDelay);
	}

	protected override void OnHidden() {
		gameObject.SetActive(false);
	}
}
