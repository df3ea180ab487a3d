/*
 * Keeps ad unit ids and an update URL, either set directly or read from Firebase Remote Config,
 * and passes them to the ad manager. FetchDataFromFirebase subscribes to the remote config
 * manager's completion event and starts it; when that event fires, updateData reads the four
 * Android keys, marks the fetch complete and forwards the values through UpdateRemoteIds. The
 * setters only change stored values, so UpdateRemoteIds has to be called to apply them.
 */
using UnityEngine;
using Framework.Ad;
using Firebase.RemoteConfig;

namespace Profile
{
	public class AdsService
	{
        private string _bannerId = string.Empty;
        private string _interstitialId = string.Empty;
        private string _rewardId = string.Empty;
        private string _updateUrl = string.Empty;

        public string BannerId {
            get {
                return _bannerId;
            }
        }

        public string InterstitialId {
            get {
                return _interstitialId;
            }
        }

        public string RewardId {
            get {
                return _rewardId;
            }
        }

        public string UpdateUrl {
            get {
                return _updateUrl;
            }
        }

        public bool FetchDataCompleted {
            get;
            private set;
        }


        public void FetchDataFromFirebase ()
		{
            FetchDataCompleted = false;
            FirebaseRemoteConfigManager.OnFetchDataCompleted += updateData;
            FirebaseRemoteConfigManager.Instance.CheckAndInit ();
        }

        private void updateData ()
        {
            // The flag is set before the values are read; until this runs, every id and the URL
            // stay empty strings.
            FetchDataCompleted = true;
            _bannerId = FirebaseRemoteConfig.GetValue ("admob_banner_id_android").StringValue;
            _interstitialId = FirebaseRemoteConfig.GetValue ("admob_interstitial_id_android").StringValue;
            _rewardId = FirebaseRemoteConfig.GetValue ("admob_reward_id_android").StringValue;
            _updateUrl = FirebaseRemoteConfig.GetValue ("update_url_android").StringValue;
            UpdateRemoteIds ();
        }

        public void SetBannerId(string bannerId)
        {
            _bannerId = bannerId;
        }

        public void SetInterstitialId(string interstitialId)
        {
            _interstitialId = interstitialId;
        }

        public void SetRewardId(string rewardId)
        {
            _rewardId = rewardId;
        }

        public void SetUpdateUrl(string updateUrl)
        {
            _updateUrl = updateUrl;
        }

        public void UpdateRemoteIds () {
             AdManager.Instance.UpdateAdsData (_updateUrl, _bannerId, _interstitialId, _rewardId);
        }
    }
}
