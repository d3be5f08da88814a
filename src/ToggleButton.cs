using UnityEngine;

/// <summary>
/// A button with two looks: onState shows while toggled, offState otherwise.
/// </summary>
public class ToggleButton : MonoBehaviour {

	public GameObject onState;
	public GameObject offState;

	private bool toggled;

	public bool Toggled {
		get {
			return toggled;
		}
		set {
			toggled = value;
			onState.SetActive(toggled);
			offState.SetActive(!toggled);
		}
	}
}
