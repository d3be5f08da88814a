using UnityEngine;

/// <summary>
/// A button with one look per state; only states[StateId] is active.
/// </summary>
public class StateButton : MonoBehaviour {

	public GameObject[] states;

	private int stateId;

	public int StateId {
		get {
			return stateId;
		}
		set {
			stateId = value;
			for (int i = 0; i < states.Length; i++) {
				states[i].SetActive(i == stateId);
			}
		}
	}
}
