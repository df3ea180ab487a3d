/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded video behind the IAdBanner,
 * IAdInterstitial and IIAdRewarded interfaces, and builds one only when the requested network is
 * Admob. The callbacks passed to the configure methods sit in static fields that the SDK event
 * lambdas read each time an event fires, so a configure call made after a build still changes what
 * that ad reports. Banner and interstitial events are attached to each built object. The rewarded
 * video's events are attached once, to the shared SDK instance. Each build returns a thin wrapper
 * whose Load hands the request's AdmobRequest to the SDK.
 */
using System;
using GoogleMobileAds.Api;

namespace Framework.Ad.Internal.AdFactory
{
    /// <summary>
    /// Builds the ads of a network over its SDK; only Admob (Google Mobile Ads) is built here.
    /// AdManager sets the callbacks once through the configure calls; each gets the ad unit id, or
    /// the SDK's message when a load fails.
    /// </summary>
    public static class AdFactory
    {
        /// <summary>
        /// These are read when an event fires, not when the ad is built. If no configure call has
        /// set one, it is null and call skips it.
        /// </summary>
        private static Action<string> _bannerLoaded;
        private static Action<string> _bannerFailed;
        private static Action<string> _interstitialLoaded;
        private static Action<string> _interstitialFailed;
        private static Action<string> _interstitialClosed;
        private static Action<string> _rewardedLoaded;
        private static Action<string> _rewardedFailed;
        private static Action<string> _rewardedClosed;
        private static Action<string> _rewardedReward;

        /// <summary>
        /// The rewarded video is one SDK object for the whole app, so its events are attached once;
        /// they report the ad unit id of the latest build.
        /// </summary>
        private static bool _isRewardedEventsAttached;
        private static string _rewardedAdUnitId;

        public static void configureBannerEvents(Action<string> onLoaded, Action<string> onFailedToLoad)
        {
            _bannerLoaded = onLoaded;
            _bannerFailed = onFailedToLoad;
        }

        public static void configureInterstitalEvents(Action<string> onLoaded, Action<string> onFailedToLoad,
            Action<string> onClosed)
        {
            _interstitialLoaded = onLoaded;
            _interstitialFailed = onFailedToLoad;
            _interstitialClosed = onClosed;
        }

        public static void configureRewardedAdEvents(Action<string> onLoaded, Action<string> onFailedToLoad,
            Action<string> onClosed, Action<string> onReward)
        {
            _rewardedLoaded = onLoaded;
            _rewardedFailed = onFailedToLoad;
            _rewardedClosed = onClosed;
            _rewardedReward = onReward;
        }

        /// <summary>
        /// Null for a network that has no banner here. SmartBanner at the bottom is the only size
        /// and position there are.
        /// </summary>
        public static IAdBanner BuildBanner(IAdType adType, string adUnitId, IAdSize adSize, IAdPosition adPosition,
            bool attachEvents)
        {
            if (adType != IAdType.Admob)
            {
                return null;
            }
            var view = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            // With attachEvents false the ad still loads and shows, but none of the callbacks ever
            // fires for it.
            if (attachEvents)
            {
                // The lambda captures adUnitId, so each banner reports its own id even when
                // several are built.
                view.OnAdLoaded += (sender, args) => call(_bannerLoaded, adUnitId);
                view.OnAdFailedToLoad += (sender, args) => call(_bannerFailed, args.Message);
            }
            return new AdmobBanner(view);
        }

        public static IAdInterstitial BuildInterstitial(IAdType adType, string adUnitId, bool attachEvents)
        {
            if (adType != IAdType.Admob)
            {
                return null;
            }
            var ad = new InterstitialAd(adUnitId);
            if (attachEvents)
            {
                ad.OnAdLoaded += (sender, args) => call(_interstitialLoaded, adUnitId);
                ad.OnAdFailedToLoad += (sender, args) => call(_interstitialFailed, args.Message);
                ad.OnAdClosed += (sender, args) => call(_interstitialClosed, adUnitId);
            }
            return new AdmobInterstitial(ad);
        }

        public static IIAdRewarded BuildRewardedAd(IAdType adType, string adUnitId, bool attachEvents)
        {
            if (adType != IAdType.Admob)
            {
                return null;
            }
            // This is set before the attach check, so the lambdas attached at an earlier build
            // report this id from now on. An older AdmobRewarded wrapper still loads with the id
            // it holds.
            _rewardedAdUnitId = adUnitId;
            var ad = RewardBasedVideoAd.Instance;
            // If the first builds pass attachEvents false, nothing is attached until a build
            // passes true. After that no build adds handlers again, so each SDK event reaches its
            // callback once and not once per build.
            if (attachEvents && !_isRewardedEventsAttached)
            {
                _isRewardedEventsAttached = true;
                ad.OnAdLoaded += (sender, args) => call(_rewardedLoaded, _rewardedAdUnitId);
                ad.OnAdFailedToLoad += (sender, args) => call(_rewardedFailed, args.Message);
                ad.OnAdClosed += (sender, args) => call(_rewardedClosed, _rewardedAdUnitId);
                ad.OnAdRewarded += (sender, args) => call(_rewardedReward, _rewardedAdUnitId);
            }
            return new AdmobRewarded(adUnitId);
        }

        /// <summary>
        /// Shared by every lambda above, so an unset callback does nothing instead of throwing.
        /// </summary>
        private static void call(Action<string> callback, string data)
        {
            if (callback != null)
            {
                callback(data);
            }
        }

        private class AdmobBanner : IAdBanner
        {
            private readonly BannerView _view;

            public AdmobBanner(BannerView view)
            {
                _view = view;
            }

            public void Load(IAdRequest request)
            {
                _view.LoadAd(request.AdmobRequest);
            }

            public void Show()
            {
                _view.Show();
            }

            public void Hide()
            {
                _view.Hide();
            }
        }

        private class AdmobInterstitial : IAdInterstitial
        {
            private readonly InterstitialAd _ad;

            public AdmobInterstitial(InterstitialAd ad)
            {
                _ad = ad;
            }

            public void Load(IAdRequest request)
            {
                _ad.LoadAd(request.AdmobRequest);
            }

            public bool IsLoaded()
            {
                return _ad.IsLoaded();
            }

            public void Show()
            {
                _ad.Show();
            }
        }

        /// <summary>
        /// Holds only the ad unit id. Every call goes to the one RewardBasedVideoAd.Instance, so
        /// IsLoaded and Show act on whatever was last loaded there, whichever wrapper loaded it.
        /// </summary>
        private class AdmobRewarded : IIAdRewarded
        {
            private readonly string _adUnitId;

            public AdmobRewarded(string adUnitId)
            {
                _adUnitId = adUnitId;
            }

            public void Load(IAdRequest request)
            {
                // The shared instance takes the ad unit id on each load, so the wrapper must keep
                // its own copy for this call.
                RewardBasedVideoAd.Instance.LoadAd(request.AdmobRequest, _adUnitId);
            }

            public bool IsLoaded()
            {
                return RewardBasedVideoAd.Instance.IsLoaded();
            }

            public void Show()
            {
                RewardBasedVideoAd.Instance.Show();
            }
        }
    }
}
