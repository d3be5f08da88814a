using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Singleton over Google Play Games: sign-in, the best-scores leaderboard and achievements. It
/// signs in when the game starts.
/// </summary>
public class SocialController : MonoBehaviour
{
	public delegate void OnLoginChanged (bool loggedIn);
	public static event OnLoginChanged LoginChangedListeners;
	public static SocialController instance;

	private bool loginImposible;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	void Start ()
	{
		Login ();
	}

	public bool LoggedIn {
		get { return PlayGamesPlatform.Instance.IsAuthenticated (); }
	}

	public void Login ()
	{
		Login (null);
	}

	/// <summary>
	/// Listeners hear the result of every attempt, a failed one too.
	/// </summary>
	void Login (System.Action<bool> callback)
	{
		PlayGamesPlatform.Instance.Authenticate (delegate(bool success) {
			loginImposible = !success;
			DispatchLoginChanged (success);
			if (callback != null) {
				callback (success);
			}
		});
	}

	public void Logout ()
	{
		PlayGamesPlatform.Instance.SignOut ();
		DispatchLoginChanged (false);
	}

	/// <summary>
	/// True after a failed sign-in, until one succeeds.
	/// </summary>
	public bool IsLoginImposible ()
	{
		return loginImposible;
	}

	/// <summary>
	/// The callback gets false while signed out.
	/// </summary>
	public void SubmitScore (int score, System.Action<bool> callback)
	{
		PlayGamesPlatform.Instance.ReportScore (score, GPGConstants.leaderboard_best_scores, callback);
	}

	/// <summary>
	/// Signs in first when signed out, and shows the leaderboard if that succeeds.
	/// </summary>
	public void ShowLeaderboard ()
	{
		if (LoggedIn) {
			PlayGamesPlatform.Instance.ShowLeaderboardUI (GPGConstants.leaderboard_best_scores);
		} else {
			Login (delegate(bool success) {
				if (success) {
					PlayGamesPlatform.Instance.ShowLeaderboardUI (GPGConstants.leaderboard_best_scores);
				}
			});
		}
	}

	public void UnlockAchievement (string id)
	{
		PlayGamesPlatform.Instance.ReportProgress (id, 100.0, delegate(bool result) {
			Debug.Log ("Achievement " + id + " unlocked: " + result);
		});
	}

	public void IncrementAchievement (string id, int steps)
	{
		PlayGamesPlatform.Instance.IncrementAchievement (id, steps, delegate(bool result) {
			Debug.Log ("Achievement " + id + " incremented by " + steps + ": " + result);
		});
	}

	void DispatchLoginChanged (bool loggedIn)
	{
		if (LoginChangedListeners == null) {
			return;
		}

		LoginChangedListeners (loggedIn);
	}
}
