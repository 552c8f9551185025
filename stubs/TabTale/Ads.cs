// Stand-in for the publisher SDK's ads (TabTale.Publishing.ILocationManager and interstitial
// locations, TabTale.Publishing.IRewardedAds and the rewarded-video signals). No ad is shown:
// an interstitial closes at once, a rewarded video is ready while the network check is connected and ends at once as
// watched.
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public enum GameElementType
    {
        Item,
        State
    }

    public class GameElementData
    {
        public GameElementType type;
        public string key;
        public int value;

        public GameElementData(GameElementType type, string key, int value = 0)
        {
            this.type = type;
            this.key = key;
            this.value = value;
        }
    }

    public class RequestRewardedAdsSignal : Signal<GameElementData> { }

    public class RewardedAdResultSignal : Signal<bool, GameElementData> { }

    public class RewardedAdReadySignal : Signal<bool> { }
}

namespace TabTale.Publishing
{
    public enum ApplicationLocation
    {
        Interstitial,
        SceneTransitions
    }

    public class LocationResult
    {
        public ApplicationLocation location;
    }

    public class LocationClosedSignal : Signal<LocationResult> { }

    public interface ILocationManager
    {
        bool IsReady(ApplicationLocation location);
        void Show(ApplicationLocation location);
    }

    public class LocationManager : ILocationManager
    {
        [Inject]
        public LocationClosedSignal locationClosedSignal { get; set; }

        public bool IsReady(ApplicationLocation location)
        {
            return true;
        }

        public void Show(ApplicationLocation location)
        {
            Debug.Log("LocationManager.Show " + location + " (closed at once)");
            locationClosedSignal.Dispatch(new LocationResult { location = location });
        }
    }

    public interface IRewardedAds
    {
        bool IsAdReady();
    }

    // Answers each RequestRewardedAdsSignal at once with a watched result (wired by BaseContext).
    public class RewardedAds : IRewardedAds
    {
        [Inject]
        public RewardedAdResultSignal resultSignal { get; set; }

        public bool IsAdReady()
        {
            return NetworkCheck.Connected;
        }

        public void Play(GameElementData data)
        {
            Debug.Log("RewardedAds: video for " + data.key + " watched");
            resultSignal.Dispatch(true, data);
        }
    }
}
