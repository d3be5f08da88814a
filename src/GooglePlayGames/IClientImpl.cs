/*
 * Declares an internal factory for a platform configuration and a token client, with optional
 * reset.
 */
using GooglePlayGames.Native;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration();

        TokenClient CreateTokenClient(bool reset);
    }
}
