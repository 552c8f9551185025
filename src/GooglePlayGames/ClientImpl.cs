#if (UNITY_ANDROID && !UNITY_EDITOR)

namespace GooglePlayGames
{
    using System;
    using Native.PInvoke;

    internal delegate void ReportProgress(
        string id, double progress, System.Action<bool> callback);

    internal interface IClientImpl
    {
        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr,
            Action<GooglePlayGames.BasicApi.CommonStatusCodes,
                GooglePlayGames.BasicApi.PlayerStats> callback);

        PlatformConfiguration CreatePlatformConfiguration(
            GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        void SetGravityForPopups(IntPtr apiClient,
            GooglePlayGames.BasicApi.Gravity gravity);
    }
}

#endif
