/*
 * Keeps best score, leaderboard score, points, selected plane and unlocked planes. Awake loads
 * them from an encrypted JSON string in PlayerPrefs. Each change starts a Save thread that only
 * builds the encrypted string, and FixedUpdate on the main thread writes it to PlayerPrefs. The
 * leaderboard score is submitted through SocialController, and the SCORE_UPLOADED flag records
 * success, so a later login retries an upload that failed.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using Encryption;

public class PlayerProfile : MonoBehaviour
{
	public delegate void OnChanged ();
	public static event OnChanged ChangedListeners;
	private const string PROFILE = "profile";
	private const string BEST_SCORE = "bestScore";
	private const string POINTS = "points";
	private const string LEADERBOARD_SCORE = "leaderboardScore";
	private const string UNLOCKED_PLANES = "unlockedPlanes";
	private const string SELECTED_PLANE = "selectedPlane";
	private const string SCORE_UPLOADED = "scoreUploaded";
	private const string ENCRYPTION_KEY = "ENCRYPTION_KEY_PLACEHOLDER";
	public static PlayerProfile instance;
	public Planes planes;

	private int bestScore;
	private int leaderboardScore;
	private int points;
	private int planeId;
	private string profileToSave;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
			// Returning keeps a duplicate from loading data or subscribing to login changes.
			return;
		}

		if (PlayerPrefs.HasKey (PROFILE)) {
			string encriptedData = PlayerPrefs.GetString (PROFILE);
			string json = null;
			// A failed decryption leaves json null, so the profile keeps its default values.
			try {
				json = EncryptionHelper.Decrypt (encriptedData, ENCRYPTION_KEY);
			} catch {
			}
			if (json != null) {
				JSONNode data = JSON.Parse (json);
				if (data [BEST_SCORE] != null) {
					bestScore = data [BEST_SCORE].AsInt;
				}
				if (data [LEADERBOARD_SCORE] != null) {
					leaderboardScore = data [LEADERBOARD_SCORE].AsInt;
				}
				if (data [POINTS] != null) {
					points = data [POINTS].AsInt;					
				}
				if (data [SELECTED_PLANE] != null) {
					planeId = data [SELECTED_PLANE].AsInt;
				}
				if (data [UNLOCKED_PLANES] != null) {
					JSONArray unlockedPlanesData = data [UNLOCKED_PLANES].AsArray;
					// Starting from the planes already available keeps them unlocked;
					// SetUnlockedPlanes then ignores stored ids that are out of range.
					List<int> unlockedPlanes = planes.GetUnlockedPlaneIds ();
					for (int i = 0; i < unlockedPlanesData.Count; i++) {
						unlockedPlanes.Add (unlockedPlanesData [i].AsInt);
					}
					planes.SetUnlockedPlanes (unlockedPlanes);
				}
			}
		}

		SocialController.LoginChangedListeners += LoginChanged;
	}

	void LoginChanged (bool loggedIn)
	{
		if (!loggedIn) {
			return;
		}

		// A missing flag or a 0 means the current leaderboard score was never confirmed.
		if (!PlayerPrefs.HasKey (SCORE_UPLOADED) || PlayerPrefs.GetInt (SCORE_UPLOADED) == 0) {
			SocialController.instance.SubmitScore (leaderboardScore, delegate(bool result) {
				Debug.Log ("Score Reported: " + result);
				if (result) {
					PlayerPrefs.SetInt (SCORE_UPLOADED, 1);
				}
			});
		}
	}

	public bool UpdateScore (int score)
	{
		// The leaderboard score only ever rises.
		if (score > leaderboardScore) {
			leaderboardScore = score;
			UpdateLeaderboardScore ();
		}
		// Only positive scores add points; zero or negative scores never subtract.
		if (score > 0) {
			points += score;
		}

		bool result = false;
		if (score > bestScore) {
			result = true;
			bestScore = score;
		}

		// The string is built off the main thread; FixedUpdate writes it later.
		new System.Threading.Thread (Save).Start ();
		DispatchChanged ();

		return result;
	}

	void UpdateLeaderboardScore ()
	{
		// The flag is cleared before submitting, so a failed upload is retried on the next login.
		PlayerPrefs.SetInt (SCORE_UPLOADED, 0);
		SocialController.instance.SubmitScore (leaderboardScore, delegate(bool result) {
			if (result) {
				PlayerPrefs.SetInt (SCORE_UPLOADED, 1);
			}
		});
	}

	public void SetSelectedPlane (int selectedPlaneId)
	{
		// Selecting the plane that is already selected saves nothing.
		if (planeId != selectedPlaneId) {
			planeId = selectedPlaneId;

			new System.Threading.Thread (Save).Start ();
		}
	}

	void DispatchChanged ()
	{
		// An event with no subscribers is null, so this check comes before the call.
		if (ChangedListeners == null) {
			return;
		}

		ChangedListeners ();
	}

	public bool BuyPlane (int planeId, int points)
	{
		// When points are too low, nothing changes and nothing is saved.
		if (this.points >= points) {
			this.points -= points;
			new System.Threading.Thread (Save).Start ();
			DispatchChanged ();

			return true;
		}

		return false;
	}

	// One save thread at a time, so the last to set profileToSave has read the newest values.
	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	void Save ()
	{
		// Assigning through indexers on an empty object creates the keys, including the
		// unlocked-plane array.
		JSONNode data = JSON.Parse ("{}");
		data [BEST_SCORE].AsInt = bestScore;
		data [LEADERBOARD_SCORE].AsInt = leaderboardScore;
		data [POINTS].AsInt = points;
		data [SELECTED_PLANE].AsInt = planeId;
		List<int> unlockedPlaneIds = planes.GetUnlockedPlaneIds ();
		int i = 0;
		foreach (int unlockedId in unlockedPlaneIds) {
			data [UNLOCKED_PLANES] [i].AsInt = unlockedId;
			i++;
		}
		profileToSave = EncryptionHelper.Encrypt (data.ToString (), ENCRYPTION_KEY);
	}

	void FixedUpdate ()
	{
		// Taken and cleared at once, so a profile that a save thread sets meanwhile waits for the next step.
		string profile = System.Threading.Interlocked.Exchange (ref profileToSave, null);
		if (profile != null) {
			PlayerPrefs.SetString (PROFILE, profile);
			PlayerPrefs.Save ();
		}
	}

	#region Properties

	public int BestScore {
		get { return bestScore; }
	}

	public int Points {
		get { return points; }
	}

	public int PlaneId {
		get { return planeId; }
	}

	#endregion
}
