/*
 * Declares an internal callback signature for reporting progress on an id, and an internal
 * interface for getting an account email, access token and ID token, and for setting a rationale.
 */
using System;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.Native;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
                                          Action<bool> callback);






    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
