using UnityEngine;

/// <summary>
/// Singleton that hands a finished game's score to the profile and its achievements to
/// SocialController.
/// </summary>
public class ReportManager : MonoBehaviour
{
	public static ReportManager instance;

	public int starCatcherStars = 20;
	public int survivalistSeconds = 120;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// star_catcher and survivalist unlock on one game's stars and seconds; collector counts stars
	/// over all games, hobbyist and enthusiast count games (their totals are set by the service).
	/// </summary>
	public void ReportScore (GameState state, string missileName)
	{
		Debug.Log ("Game over by " + missileName + " with score " + state.Score);
		PlayerProfile.instance.UpdateScore (state.Score);

		SocialController social = SocialController.instance;
		if (state.StarsCollected >= starCatcherStars) {
			social.UnlockAchievement (GPGConstants.achievement_star_catcher);
		}
		if (state.CurrentTime >= survivalistSeconds) {
			social.UnlockAchievement (GPGConstants.achievement_survivalist);
		}
		if (state.StarsCollected > 0) {
			social.IncrementAchievement (GPGConstants.achievement_collector, state.StarsCollected);
		}
		social.IncrementAchievement (GPGConstants.achievement_hobbyist, 1);
		social.IncrementAchievement (GPGConstants.achievement_enthusiast, 1);
	}
}
