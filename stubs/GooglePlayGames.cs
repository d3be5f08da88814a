// Stands in for the Google Play Games plug-in for Unity (GooglePlayGames): a plain sign-in,
// leaderboard and achievements service for one run. It signs in the player named by the environment
// variable PLAY_GAMES_ACCOUNT and refuses where none is set, as a device without an account does.
// Also the types that the plug-in fragments in src/ name, without members, as nothing calls them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        private string player;
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private readonly HashSet<string> unlockedAchievements = new HashSet<string>();
        private readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

        public static PlayGamesPlatform Instance
        {
            get { return instance ??= new PlayGamesPlatform(); }
        }

        public void Authenticate(Action<bool> callback)
        {
            string account = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT");
            player = string.IsNullOrEmpty(account) ? null : account;
            if (player == null)
            {
                Debug.Log("Sign-in failed: no account on this device");
            }
            callback?.Invoke(player != null);
        }

        public bool IsAuthenticated()
        {
            return player != null;
        }

        public void SignOut()
        {
            player = null;
        }

        /// <summary>Keeps the highest score per board.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (player == null)
            {
                callback?.Invoke(false);
                return;
            }
            if (!bestScores.TryGetValue(board, out long best) || score > best)
            {
                bestScores[board] = score;
            }
            callback?.Invoke(true);
        }

        /// <summary>Progress 100 unlocks the achievement.</summary>
        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (player == null)
            {
                callback?.Invoke(false);
                return;
            }
            if (progress >= 100 && unlockedAchievements.Add(id))
            {
                Engine.Report("achievement unlocked: " + id);
            }
            callback?.Invoke(true);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            if (player == null)
            {
                callback?.Invoke(false);
                return;
            }
            achievementSteps.TryGetValue(id, out int current);
            achievementSteps[id] = current + steps;
            Engine.Report("achievement " + id + ": " + achievementSteps[id] + " steps");
            callback?.Invoke(true);
        }

        /// <summary>Reports the player's best on the board, or "none"; signed out, it shows nothing.</summary>
        public void ShowLeaderboardUI(string board)
        {
            if (player == null)
            {
                Debug.Log("ShowLeaderboardUI needs a signed-in player");
                return;
            }
            string score = bestScores.TryGetValue(board, out long best) ? best.ToString() : "none";
            Engine.Report("leaderboard " + board + ": " + player + " " + score);
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    /// <summary>Marks the namespace that src/ names; nothing in it is called.</summary>
    public static class NamespaceMarker { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch { }

    public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>Marks the namespace that src/ names; nothing in it is called.</summary>
    public static class NamespaceMarker { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
