// Stand-ins for the ad services: Unity Ads (rewarded video), AdMob (interstitial) and StartApp
// (fallback interstitial). No ad network is reached; a shown ad is printed. Settings are
// environment variables: ADS_READY=0 (no video ready), ADS_RESULT=Skipped|Failed (how a video
// ends, Finished by default), ADMOB_FAIL=1 (the interstitial fails to load).
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId) => initialized && Environment.GetEnvironmentVariable("ADS_READY") != "0";

        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Print("ad: rewarded video " + placementId);
            string result = Environment.GetEnvironmentVariable("ADS_RESULT");
            options.resultCallback?.Invoke(result == null ? ShowResult.Finished : Enum.Parse<ShowResult>(result));
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = Environment.GetEnvironmentVariable("ADMOB_FAIL") != "1";
            if (!loaded) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() => loaded;

        /// <summary>The player closes the ad at once.</summary>
        public void Show()
        {
            Engine.Print("ad: admob interstitial " + adUnitId);
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init()
        {
        }

        public static void loadAd()
        {
        }

        public static void showAd() => Engine.Print("ad: startapp interstitial");
    }
}
