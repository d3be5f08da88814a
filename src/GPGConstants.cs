/// <summary>
/// Holds the string identifiers for the game's achievements and its single leaderboard as named
/// constants for calls to the games service.
/// </summary>
public static class GPGConstants {

public const string achievement_collector = "<ACHIEVEMENT_COLLECTOR_ID>";
public const string achievement_hobbyist = "<ACHIEVEMENT_HOBBYIST_ID>";
public const string leaderboard_best_scores = "<LEADERBOARD_BEST_SCORES_ID>";
public const string achievement_star_catcher = "<ACHIEVEMENT_STAR_CATCHER_ID>";
public const string achievement_survivalist = "<ACHIEVEMENT_SURVIVALIST_ID>";
public const string achievement_enthusiast = "<ACHIEVEMENT_ENTHUSIAST_ID>";

}
