/*
 * Declares what a platform client implementation supplies: a platform configuration, a token
 * client, player-stats loading with a status-code callback and popup gravity. It also declares the
 * DataSource and Gravity enums.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;

    internal interface IClientImpl
    {
        Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(System.IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(System.IntPtr apiClient, Gravity gravity);
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork = 0,

        ReadNetworkOnly = 1
    }


    public enum Gravity
    {
        /// <summary>
        /// These values equal Android's Gravity constants, so TOP combined with CENTER_HORIZONTAL
        /// by bitwise OR gives 49.
        /// </summary>
        TOP = 48,

        BOTTOM = 80,

        LEFT = 3,

        RIGHT = 5,

        CENTER_HORIZONTAL = 1,
    }
}
