/*
 * Declares enums that choose which leaderboard collection, time span and starting position to
 * request, and whether data may come from cache or only from the network.
 */
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,

        Social = 2
    }


    public enum LeaderboardTimeSpan
    {
        Daily = 1,

        Weekly = 2,

        AllTime = 3
    }


    public enum LeaderboardStart
    {
        TopScores = 1,

        PlayerCentered = 2
    }


    public enum DataSource
    {
        ReadCacheOrNetwork,

        ReadNetworkOnly
    }
}
