// Stand-in for the Google Mobile Ads SDK (namespace GoogleMobileAds.Api): banner, interstitial and
// rewarded video ads in the SDK's ordinary shape. No network: LoadAd succeeds at once (OnAdLoaded)
// unless the ad unit id is empty (OnAdFailedToLoad); Show plays the ad's events at once. Events
// are raised synchronously on the caller's thread. AdFailedToLoadEventArgs is in src/.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>Test devices only matter to a real ad server; none is asked here.</summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class Reward : EventArgs
    {
    }

    static class AdLoader
    {
        /// <summary>Raises loaded or failed for a load of the given ad unit; true when loaded.</summary>
        internal static bool Load(object sender, string adUnitId, EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                if (failed != null)
                {
                    failed(sender, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                }
                return false;
            }
            if (loaded != null)
            {
                loaded(sender, EventArgs.Empty);
            }
            return true;
        }

        internal static void Raise(object sender, EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }

    public class BannerView
    {
        readonly string _adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            AdLoader.Load(this, _adUnitId, OnAdLoaded, OnAdFailedToLoad);
        }

        /// <summary>Nothing is drawn: showing and hiding a banner has no visible effect.</summary>
        public void Show()
        {
        }

        public void Hide()
        {
        }
    }

    public class InterstitialAd
    {
        readonly string _adUnitId;
        bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            _loaded = AdLoader.Load(this, _adUnitId, OnAdLoaded, OnAdFailedToLoad);
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        /// <summary>A loaded ad closes at once; it is then used up.</summary>
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            AdLoader.Raise(this, OnAdClosed);
        }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();
        bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>Stand-in only (not in the SDK): the viewer closes each video before its end,
        /// so it brings no reward. Off by default; a test's own call may set it, and should set it
        /// back.</summary>
        public static bool ClosedEarly;

        RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return _instance; }
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _loaded = AdLoader.Load(this, adUnitId, OnAdLoaded, OnAdFailedToLoad);
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        /// <summary>A loaded video plays through at once: rewarded (unless ClosedEarly), then closed.
        /// It is then used up.</summary>
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            if (OnAdRewarded != null && !ClosedEarly)
            {
                OnAdRewarded(this, new Reward());
            }
            AdLoader.Raise(this, OnAdClosed);
        }
    }
}
