// Stand-in for the ad network's rewarded video, one instance a process as the SDK's. An ad loads
// at once; Show plays it through on the main loop as a finished video does: opened, started,
// then after a second rewarded and closed. An ad requested after that arrives a second later, as
// a network would bring it; one still on its way when the activity starts again arrives then.
using System;
using Android.Gms.Ads.Reward;

namespace Google.Ads.Mediation.Admob
{
    public class AdMobAdapter : Java.Lang.Object { }
}

namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>The stand-in network has no use for an adapter's extras.</summary>
            public Builder AddNetworkExtrasBundle(Java.Lang.Class adapterClass, OS.Bundle networkExtras) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public static class MobileAds
    {
        static readonly RewardedVideoAd instance = new RewardedVideoAd();

        public static IRewardedVideoAd GetRewardedVideoAdInstance(Content.Context context)
        {
            instance.Loaded();
            return instance;
        }
    }

    class RewardedVideoAd : IRewardedVideoAd
    {
        bool firstLoad = true;
        bool loading;

        public bool IsLoaded { get; private set; }
        public string UserId { get; set; }
        public IRewardedVideoAdListener RewardedVideoAdListener { get; set; }

        public void LoadAd(string adUnitId, AdRequest request)
        {
            TimeSpan delay = firstLoad ? TimeSpan.Zero : TimeSpan.FromSeconds(1);
            firstLoad = false;
            loading = true;
            AndroidHost.MainLoop.Current.PostAfter(delay, Loaded);
        }

        internal void Loaded()
        {
            if (!loading)
                return;
            loading = false;
            IsLoaded = true;
            RewardedVideoAdListener?.OnRewardedVideoAdLoaded();
        }

        public void Show()
        {
            IsLoaded = false;
            AndroidHost.MainLoop.Current.PostAfter(TimeSpan.Zero, () =>
            {
                RewardedVideoAdListener?.OnRewardedVideoAdOpened();
                RewardedVideoAdListener?.OnRewardedVideoStarted();
            });
            AndroidHost.MainLoop.Current.PostAfter(TimeSpan.FromSeconds(1), () =>
            {
                RewardedVideoAdListener?.OnRewarded(new RewardItem());
                RewardedVideoAdListener?.OnRewardedVideoAdClosed();
            });
        }
    }

    class RewardItem : IRewardItem
    {
        public int Amount => 1;
        public string Type => "coin";
    }
}

namespace Android.Gms.Ads.Reward
{
    public interface IRewardItem
    {
        int Amount { get; }
        string Type { get; }
    }

    public interface IRewardedVideoAd
    {
        bool IsLoaded { get; }
        string UserId { get; set; }
        IRewardedVideoAdListener RewardedVideoAdListener { get; set; }
        void LoadAd(string adUnitId, Android.Gms.Ads.AdRequest request);
        void Show();
    }

    public interface IRewardedVideoAdListener
    {
        void OnRewarded(IRewardItem reward);
        void OnRewardedVideoAdClosed();
        void OnRewardedVideoAdFailedToLoad(int errorCode);
        void OnRewardedVideoAdLeftApplication();
        void OnRewardedVideoAdLoaded();
        void OnRewardedVideoAdOpened();
        void OnRewardedVideoStarted();
    }
}
