using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Switches between the main menu and a game, and routes the back key to the latest handler.
/// </summary>
public class ScreenManager : MonoBehaviour {

	public static ScreenManager instance;

	public MainMenu mainMenu;
	public PlaneChooser planeChooser;

	public delegate void BackDelegate();

	// The latest handler is last; it gets the back key until it is removed.
	private List<BackDelegate> backDelegates = new List<BackDelegate>();

	private void Awake() {
		if (instance == null) {
			DontDestroyOnLoad(gameObject);
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
	}

	private void Update() {
		if (!Input.GetKeyDown(KeyCode.Escape)) {
			return;
		}

		if (backDelegates.Count > 0) {
			backDelegates[backDelegates.Count - 1]();
		} else if (GameState.instance.State == GameState.States.Running) {
			GameController.instance.Pause();
		}
	}

	public void StartNewGame() {
		Player player = planeChooser.CurrentPlane;
		GameController.instance.player = player;
		PlayerProfile.instance.SetSelectedPlane(planeChooser.CurrentPlaneId);

		planeChooser.OnPlay();
		planeChooser.DeactivateOtherPlanes();
		mainMenu.Hide();

		CameraController.instance.target = player.transform;
		GameController.instance.PrepareGame();
		GameController.instance.StartGame();
	}

	public void ShowMainMenu() {
		mainMenu.Show();

		planeChooser.Reset();
		CameraController.instance.target = planeChooser.CurrentPlane.transform;
	}

	/// <summary>
	/// Setting a handler again moves it to the top instead of adding it twice.
	/// </summary>
	public void SetBackDelegate(BackDelegate backDelegate) {
		backDelegates.Remove(backDelegate);
		backDelegates.Add(backDelegate);
	}

	public void RemoveBackDelegate(BackDelegate backDelegate) {
		backDelegates.Remove(backDelegate);
	}
}
