// Stand-in for Google Mobile Ads (AdMob), written from what src/ calls. No ad server is reached: a
// request is filled at once (a test may leave them unfilled), and a rewarded video's load events come
// in a later frame; each show is printed, the viewer closes an interstitial, and watches a rewarded
// video to the end, which rewards it.
using System;
using UnityEngine.StandIn;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Stand-in only, not the service's API: a test may leave every request unfilled.</summary>
        public static bool NoFill { get; set; }

        public static void Initialize(string appId) => Host.Print("ads: initialised " + appId);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }
    public class AdFailedToLoadEventArgs : EventArgs { }

    /// <summary>Declared by src/, never made.</summary>
    public class BannerView { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            loaded = !MobileAds.NoFill;
            Host.Print($"ads: interstitial {adUnitId} requested, {(loaded ? "loaded" : "no fill")}");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Host.Print($"ads: interstitial {adUnitId} shown, then closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        internal static void EndSession() => instance = null;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = !MobileAds.NoFill;
            Host.Print($"ads: rewarded video {adUnitId} requested, {(loaded ? "loaded" : "no fill")}");
            bool filled = loaded;
            Host.Post(() =>
            {
                if (filled) OnAdLoaded?.Invoke(this, EventArgs.Empty);
                else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Host.Print($"ads: rewarded video {adUnitId} shown, watched to the end");
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}
