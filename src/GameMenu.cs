/*
 * Base class for menus that fade and scale in and out with iTween, ignoring time scale so they
 * still animate while the game is paused. Show starts fully transparent at hiddenScale and tweens
 * to full alpha and unit scale after showDelay. Hide reverses this and calls OnHidden when the
 * longer scale tween completes. Subclasses override Show and OnHidden, and read animating to
 * ignore input while hiding.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour {

	public float showTime = 0.4f;
	public float hideTime = 0.4f;
	public float fadeHideTime = 0.2f;
	public float showDelay;

	public float hiddenScale = 3;

	protected CanvasGroup canvasGroup;

	protected bool animating;

	// Use this for initialization
	protected virtual void Start() {
		// Expects a CanvasGroup on the same object, because OnAlphaChange writes to it.
		canvasGroup = GetComponent<CanvasGroup>();
	}
	

	public virtual void Show() {
		// Cancels any running hide tween so its OnHidden callback cannot fire after the menu has
		// been shown again.
		iTween.Stop(gameObject);

		animating = false;
		
		OnAlphaChange(0);
		transform.localScale = new Vector3(hiddenScale, hiddenScale, 1);
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "delay", showDelay, "time", showTime, "onupdate", "OnAlphaChange", "ignoretimescale", true));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "delay", showDelay, "time", showTime, "ignoretimescale", true));
	}

	public virtual void Hide() {
		animating = true;

		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", fadeHideTime, "onupdate", "OnAlphaChange", "easetype", iTween.EaseType.linear, "ignoretimescale", true));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(hiddenScale, hiddenScale, 1), "time", hideTime, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnHidden", "ignoretimescale", true));
	}

	protected virtual void OnAlphaChange(float alpha) {
		canvasGroup.alpha = alpha;
	}

	protected virtual void OnHidden() {
	}
}
