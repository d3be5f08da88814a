using UnityEngine;

/// <summary>
/// The on-screen left and right buttons; NormalizedTurn is -1 while left is held, +1 for right.
/// </summary>
public class ButtonsInput : MonoBehaviour {

	public RectTransform leftButton;
	public RectTransform rightButton;

	public void Enable() {
		gameObject.SetActive(true);
	}

	public void Disable() {
		gameObject.SetActive(false);
	}

	private bool IsHeld(RectTransform button) {
		return RectTransformUtility.RectangleContainsScreenPoint(button, Input.mousePosition, null);
	}

	public float NormalizedTurn {
		get {
			// Hidden buttons cannot be pressed.
			if (!gameObject.activeInHierarchy || !Input.GetMouseButton(0)) {
				return 0;
			}
			if (IsHeld(leftButton)) {
				return -1;
			}
			if (IsHeld(rightButton)) {
				return 1;
			}
			return 0;
		}
	}
}
