using Framework.Ad.Internal.AdFactory;
using GoogleMobileAds.Api;
using Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BranchThirdParty_MiniJSON;

namespace Framework.Ad
{
    public class AdManager : MonoBehaviour
    {
        public static event Action<string> OnBannerLoadedEvent;
        public static event Action<string> OnBannerFailedEvent;
        public static event Action<string> OnInterstitialLoadedEvent;
        public static event Action<string> OnInterstitialFailedEvent;
        public static event Action<string> OnInterstitialClosedEvent;

        public static event Action<string> OnRewardedAdLoadedEvent;
        public static event Action<string> OnRewardedAdFailedEvent;
        public static event Action<string> OnRewardedAdReceivedRewardEvent;
        public static event Action<string> OnRewardedAdClosedEvent;

        private static AdManager instance;
        private PrioritisedRandomGenerator<IAdType> priorityBannerList;
        private PrioritisedRandomGenerator<IAdType> priorityInterstitialList;
        private PrioritisedRandomGenerator<IAdType> priorityRewardedAdList;

        private List<AdNetworkData> adNetworks;

        private int admobProportion;

        private IAdBanner bannerAd;
        private IAdInterstitial interstitialAd;
        private IIAdRewarded rewardedAd;

        private AdConfigurationData configurationData;
        private bool isInited;
        private bool autoLoadAndShowBanner = false;
        private int LoadBannerFailedCounter = 0;
        public bool IsReloadingBanner = false;

        public static AdManager Instance
        {
            get
            {
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(this);
                Init();
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }
            StartCoroutine(updateRemoteURL());
        }

        const string AD_MANAGER_BRANCH_COUNTRY = "ad_manager_branch_country";

        void Start()
        {
            Branch.initSession (CallbackWithBranchUniversalObject);
            SetBranchCountry(NativeHelper.GetCountryCode());
        }

        private void CallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error)
        {
            if (error != null)
            {
                return;
            }

            if (linkProperties.controlParams.Count > 0)
            {
                Dictionary<string, string> dic = universalObject.metadata;

                if (dic != null)
                {
                    AdConfigurationData data = GetConfiguration();

                    if (dic.ContainsKey("Update-URL"))
                    {
                        data.Remote_URL = dic["Update-URL"];
                    }

                    if (dic.ContainsKey("ad_banners_id"))
                    {
                        data.Admob_Banner_AUID = dic["ad_banners_id"];
                    }

                    if (dic.ContainsKey("ad_interstitials_id"))
                    {
                        data.Admob_Interstitial_AUID = dic["ad_interstitials_id"];
                    }

                    if (dic.ContainsKey("ad_videos_id"))
                    {
                        data.Admob_Rewarded_AUID = dic["ad_videos_id"];
                    }

                    UpdateConfiguration(data);
                }
            }

        }

        public void UpdateAdsData(string remoteURL, string remoteBannerId, string remoteInterstitialId, string remoteRewardId)
        {
            bool isModify = false;
            AdConfigurationData data = GetConfiguration();

            if (remoteURL != null && remoteURL != String.Empty)
            {
                isModify = true;
                data.Remote_URL = remoteURL;
            }

            if (remoteBannerId != null && remoteBannerId != String.Empty)
            {
                isModify = true;
                data.Admob_Banner_AUID = remoteBannerId;
            }

            if (remoteInterstitialId != null && remoteInterstitialId != String.Empty)
            {
                isModify = true;
                data.Admob_Interstitial_AUID = remoteInterstitialId;
            }

            if (remoteRewardId != null && remoteRewardId != String.Empty)
            {
                isModify = true;
                data.Admob_Rewarded_AUID = remoteRewardId;
            }

            if (isModify)
            {
                UpdateConfiguration(data);
            }
        }


        private void initProportion()
        {
            admobProportion = 100;
        }

        private void refreshProportion()
        {
            Dictionary<IAdType, int> dic = new Dictionary<IAdType, int>();
            dic.Add(IAdType.Admob, admobProportion);
            priorityInterstitialList = new PrioritisedRandomGenerator<IAdType>(dic);

            dic = new Dictionary<IAdType, int>();
            dic.Add(IAdType.Admob, admobProportion);
            priorityBannerList = new PrioritisedRandomGenerator<IAdType>(dic);
            dic = new Dictionary<IAdType, int>();
            dic.Add(IAdType.Admob, admobProportion);
            priorityRewardedAdList = new PrioritisedRandomGenerator<IAdType>(dic);
        }

        public AdConfigurationData ConfigData
        {
            get
            {
                return configurationData;
            }
        }

        public void Init()
        {
            if (isInited) return;
            initProportion();
            refreshProportion();
            AdFactory.configureBannerEvents(onBannerLoaded, onBannerFailedToLoad);
            AdFactory.configureInterstitalEvents(onInterstitialLoaded, onInterstitialFailedToLoad,
                onInterstitialClosed);
            AdFactory.configureRewardedAdEvents(onRewardedAdLoaded, onRewardedAdFailedToLoad,
                onRewardedAdClosed, onRewardedAdReceivedReward);
            configurationData = GetConfiguration();
            adNetworks = getDefaultNetworks();
            isInited = true;
        }

        public void UpdateConfiguration(AdConfigurationData configData, bool forceSave = true)
        {
            configurationData = configData;
            adNetworks = getDefaultNetworks();
            refreshProportion();
            if (forceSave)
            {
                string jsonString = configurationData.ToJsonString();
                if (jsonString != null)
                {
                    PlayerPrefs.SetString("AdConfigurationKey", jsonString);
                }
            }
        }

        public AdConfigurationData GetConfiguration()
        {
            AdConfigurationData data = AdConfigurationData.CreateInstance<AdConfigurationData>();
            string jsonString = PlayerPrefs.GetString("AdConfigurationKey");
            if (!string.IsNullOrEmpty(jsonString))
            {
                try
                {
                    data.LoadFromJson(jsonString);
                    if (data != null)
                    {
                        return data;
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("[Ad] Cannot parse latest configuration data");
                }
            }

            string confDataName = "iOSAdConfigurationData";
#if !UNITY_IOS
            confDataName = "androidAdConfigurationData";
#endif

            data = Resources.Load<AdConfigurationData>(confDataName);
            return data;
        }

        public bool AutoLoadAndShowBanner {
            get
            {
                return autoLoadAndShowBanner;
            }
            set
            {
                if (autoLoadAndShowBanner != value && value)
                {
                    LoadBanner();
                }
                autoLoadAndShowBanner = value;
            }
        }

        void ReloadBanner()
        {
            if (IsReloadingBanner)
            {
                return;
            }
            LoadBannerFailedCounter++;
            float delayReload = LoadBannerFailedCounter * 1.5f;
            if (delayReload > 30f) delayReload = 30f;
            StartCoroutine(ReloadBannerCoroutine(delayReload));
        }

        IEnumerator ReloadBannerCoroutine(float delayTime)
        {
            IsReloadingBanner = true;
            yield return new WaitForSeconds(delayTime);
            LoadBanner();
        }

        public void LoadBanner()
        {
            LoadBanner(IAdSize.SmartBanner, IAdPosition.Bottom);
        }

        private void LoadBanner(IAdSize adSize, IAdPosition adPosition)
        {
            if (bannerAd != null)
            {
                bannerAd.Hide();
            }

            var adType = priorityBannerList.GetRandom();
            string auid = getBannerId(adType);
            bannerAd = AdFactory.BuildBanner(adType, auid, adSize, adPosition, true);
            if (bannerAd != null)
            {
                bannerAd.Load(createAdRequest());
            }
            else
            {
                Debug.LogErrorFormat("Cannot build banner! Seem that {0} doesn't support banner ads", adType);
            }
        }

        public void ShowBanner()
        {
            if (bannerAd == null) { return; }
            bannerAd.Show();
        }

        public void HideBanner()
        {
            if (bannerAd == null) { return; }
            bannerAd.Hide();
        }

        public void LoadInterstitial()
        {
            var adType = priorityInterstitialList.GetRandom();
            string auid = getInterstitialId(adType);

            interstitialAd = AdFactory.BuildInterstitial(adType, auid, true);
            interstitialAd.Load(createAdRequest());
        }

        public bool IsInterstitialLoaded()
        {
            if (interstitialAd != null)
            {
                return interstitialAd.IsLoaded();
            }
            return false;
        }

        public void ShowInterstitial()
        {
            if (interstitialAd != null && interstitialAd.IsLoaded())
            {
                interstitialAd.Show();
                SoundManager.Instance.PauseLoop();
            }
            else
            {
                Debug.Log("can not show, now force load interstitial");
                LoadInterstitial();
            }
        }

        public void LoadRewardedAd()
        {
            var adType = priorityRewardedAdList.GetRandom();
            string auid = getRewardedId(adType);

            rewardedAd = AdFactory.BuildRewardedAd(adType, auid, true);
            rewardedAd.Load(createAdRequest());
        }

        public bool IsRewardedAdLoaded()
        {
            if (rewardedAd != null)
            {
                return rewardedAd.IsLoaded();
            }
            return false;
        }

        public void ShowRewardedAd()
        {
            if (rewardedAd != null && rewardedAd.IsLoaded())
            {
                rewardedAd.Show();
                SoundManager.Instance.PauseLoop();
            }
            else
            {
                Debug.Log("can not show, now force load rewarded ad");
                LoadRewardedAd();
            }
        }

        private IAdRequest createAdRequest()
        {
            return new IAdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .Build();
        }

        private void onBannerLoaded(string data)
        {
            if (OnBannerLoadedEvent != null)
            {
                OnBannerLoadedEvent(data);
            }
            if (autoLoadAndShowBanner)
            {
                ShowBanner();
            }
            LoadBannerFailedCounter = 0;
            IsReloadingBanner = false;
        }

        private void onBannerFailedToLoad(string data)
        {

            if (OnBannerFailedEvent != null)
            {
                OnBannerFailedEvent(data);
            }
            if (autoLoadAndShowBanner)
            {
                ReloadBanner();
            }
            IsReloadingBanner = false;
        }

        private void onInterstitialLoaded(string data)
        {
            if (OnInterstitialLoadedEvent != null)
            {
                OnInterstitialLoadedEvent(data);
            }
        }

        private void onInterstitialFailedToLoad(string data)
        {
            if (OnInterstitialFailedEvent != null)
            {
                OnInterstitialFailedEvent(data);
            }
        }

        private void onInterstitialClosed(string data)
        {
            if (OnInterstitialClosedEvent != null)
            {
                OnInterstitialClosedEvent(data);
            }
            SoundManager.Instance.UnPauseLoop();
        }

        private void onRewardedAdLoaded(string data)
        {
            if (OnRewardedAdLoadedEvent != null)
            {
                OnRewardedAdLoadedEvent(data);
            }
        }

        private void onRewardedAdFailedToLoad(string data)
        {
            if (OnRewardedAdFailedEvent != null)
            {
                OnRewardedAdFailedEvent(data);
            }
        }

        private void onRewardedAdClosed(string data)
        {
            if (OnRewardedAdClosedEvent != null)
            {
                OnRewardedAdClosedEvent(data);
            }
            SoundManager.Instance.UnPauseLoop();
        }

        private void onRewardedAdReceivedReward(string data)
        {
            if (OnRewardedAdReceivedRewardEvent != null)
            {
                OnRewardedAdReceivedRewardEvent(data);
            }
        }


        #region REMOTE_CONFIG
        IEnumerator updateRemoteURL()
        {
            WWW www = new WWW(configurationData.Remote_URL);
            while(!www.isDone){
                yield return null;
            }

            if(String.IsNullOrEmpty(www.error)) 
            { 
                string data = www.text;
                if(!String.IsNullOrEmpty(data)){
                    Dictionary<string,object> obj = (Dictionary<string,object>) Json.Deserialize(data);
                    AdMediationData mediationData = AdMediationData.FromJson(obj);
                    if(mediationData != null){
                        adNetworks = mediationData.MergeNetworkData();
                        refreshProportion(adNetworks);
                    }
                }
            }
            // The request is released once its answer has been read.
            www.Dispose();
        }

        void refreshProportion(List<AdNetworkData> networks){
            var policiesBanner = new Dictionary<IAdType, int>();
            var policyInterstitial = new Dictionary<IAdType, int>();
            var policyRewarded = new Dictionary<IAdType, int>();

            for(int networkIndex = 0; networkIndex < networks.Count; networkIndex++){
                var adType = networks[networkIndex].GetAdType();
                if(adType == IAdType.Invalid) continue;
                if(networks[networkIndex].ad_banner_ratio > 0){
                    policiesBanner.Add(adType,networks[networkIndex].ad_banner_ratio);
                }
                if(networks[networkIndex].ad_interstitial_ratio > 0){
                    policyInterstitial.Add(adType,networks[networkIndex].ad_interstitial_ratio);
                }
                if(networks[networkIndex].ad_video_ratio > 0){
                    policyRewarded.Add(adType,networks[networkIndex].ad_video_ratio);
                }
            }

            if(policiesBanner.Count > 0){
                priorityBannerList = new PrioritisedRandomGenerator<IAdType>(policiesBanner);
            }
            if(policyInterstitial.Count > 0){
                priorityInterstitialList = new PrioritisedRandomGenerator<IAdType>(policyInterstitial);
            }
            if(policyRewarded.Count > 0){
                priorityRewardedAdList = new PrioritisedRandomGenerator<IAdType>(policyRewarded);
            }
        }

        List<AdNetworkData> getDefaultNetworks()
        {
            var defaultNetwork = new AdNetworkData();
            defaultNetwork.ad_host = "admob";
            defaultNetwork.ad_banner_ratio = 100;
            defaultNetwork.ad_interstitial_ratio = 100;
            defaultNetwork.ad_video_ratio = 100;

            var bannerData = new AdUnitData();
            bannerData.ad_unit_id = configurationData.Admob_Banner_AUID;
            bannerData.ad_unit_ratio = 100;

            defaultNetwork.ad_banners = new List<AdUnitData>();
            defaultNetwork.ad_banners.Add(bannerData);

            var interstitialData = new AdUnitData();
            interstitialData.ad_unit_id = configurationData.Admob_Interstitial_AUID;
            interstitialData.ad_unit_ratio = 100;
            defaultNetwork.ad_interstitials = new List<AdUnitData>();
            defaultNetwork.ad_interstitials.Add(interstitialData);

            var rewardedData = new AdUnitData();
            rewardedData.ad_unit_id = configurationData.Admob_Rewarded_AUID;
            rewardedData.ad_unit_ratio = 100;

            defaultNetwork.ad_video_list = new List<AdUnitData>();
            defaultNetwork.ad_video_list.Add(rewardedData);

            return new List<AdNetworkData>{defaultNetwork};
        }

        AdNetworkData getAdNetwork(IAdType adType){
            foreach(var n in adNetworks){
                if(n.GetAdType() == adType){
                    return n;
                }
            }
            return null;
        }
        string getBannerId(IAdType adType){
            var n = getAdNetwork(adType);
            if(n == null || n.ad_banners == null) return string.Empty;
            var policies = new Dictionary<string,int>();
            foreach(var adUnit in n.ad_banners){
                if(adUnit.ad_unit_ratio > 0) {
                    policies.Add(adUnit.ad_unit_id,adUnit.ad_unit_ratio);
                }
            }
            var randomGenerator = new PrioritisedRandomGenerator<string>(policies);
            return randomGenerator.GetRandom();
        }
        string getInterstitialId(IAdType adType){
            var n = getAdNetwork(adType);
            if(n == null || n.ad_interstitials == null) return string.Empty;
            var policies = new Dictionary<string,int>();
            foreach(var adUnit in n.ad_interstitials){
                if(adUnit.ad_unit_ratio > 0) {
                    policies.Add(adUnit.ad_unit_id,adUnit.ad_unit_ratio);
                }
            }
            var randomGenerator = new PrioritisedRandomGenerator<string>(policies);
            return randomGenerator.GetRandom();
        }
        string getRewardedId(IAdType adType){
            var n = getAdNetwork(adType);
            if(n == null || n.ad_video_list == null) return string.Empty;
            var policies = new Dictionary<string,int>();
            foreach(var adUnit in n.ad_video_list){
                if(adUnit.ad_unit_ratio > 0) {
                    policies.Add(adUnit.ad_unit_id,adUnit.ad_unit_ratio);
                }
            }
            var randomGenerator = new PrioritisedRandomGenerator<string>(policies);
            return randomGenerator.GetRandom();
        }

        #endregion


		#region BRANCH_COUNTRY
		// https://github.com/BranchMetrics/Branch-Unity-Deferred-Deep-Linking#classes
		// https://developer.android.com/reference/java/util/Locale.html#getCountry()
		// https://developer.apple.com/library/archive/documentation/MacOSX/Conceptual/BPInternational/LanguageandLocaleIDs/LanguageandLocaleIDs.html#//apple_ref/doc/uid/10000171i-CH15-SW6


		Dictionary<string, float> avgAdValues = new Dictionary<string, float>{
			{"US", 0.006051153f},
			{"AU", 0.005064132f},
			{"JP", 0.008267948f},
			{"CA", 0.004598169f},
			{"GB", 0.003308542f},
			{"FR", 0.002006501f},
			{"NL", 0.001759317f},
			{"IT", 0.00170214f},
			{"DE", 0.003203243f},
			{"CH", 0.003396945f},
			{"ES", 0.001421849f},
			{"SE", 0.002116664f},
			{"BE", 0.001798184f},
			{"DK", 0.002177028f},
			{"NO", 0.002282336f},
			{"AT", 0.001964894f},
			{"IE", 0.001247038f},
			{"NZ", 0.002475358f},
			{"MX", 0.002171858f},
			{"PT", 0.001374316f},
			{"FI", 0.00163504f},
			{"LU", 0.001954494f}
			};

		public string GetBranchCountry(){
			return PlayerPrefs.GetString(AD_MANAGER_BRANCH_COUNTRY, string.Empty);
		}

		public void SetBranchCountry(string branchCountry){
			PlayerPrefs.SetString(AD_MANAGER_BRANCH_COUNTRY, branchCountry);

		}

		public bool ShouldTrackAdValue(){
			var branchCountry = GetBranchCountry();
			return avgAdValues.ContainsKey(branchCountry);
		}

		public float GetAvgAdValue(){
			float avg = 0.001f;
			var branchCountry = GetBranchCountry().ToUpper();
			if (avgAdValues.ContainsKey(branchCountry)) {
				avg = avgAdValues [branchCountry];
			}
			return avg;
		}
		#endregion
        #region EXTRA_CLASS_DEFINE
        public class AdNetworkData{
            public string ad_host;
            public int ad_ratio;

            public List<AdUnitData> ad_banners;
            public int ad_banner_ratio;
            public List<AdUnitData> ad_interstitials;
            public int ad_interstitial_ratio;
            public List<AdUnitData> ad_video_list;
            public int ad_video_ratio;

            public IAdType GetAdType(){
                switch(ad_host){
                    case "admob": {
                        return IAdType.Admob;
                    }
                    case "Facebook":{
                        return IAdType.Facebook;
                    }
                    case "vungle":{
                        return IAdType.Vungle;
                    }
                    case "adcolony":{
                        return IAdType.AdColony;
                    }
                    case "applovin":{
                        return IAdType.Applovin;
                    }
                    default:{
                        break;
                    }
                }
                return IAdType.Invalid;
            }
            public static AdNetworkData FromJson(Dictionary<string,object> dic){
                var data = new AdNetworkData();
                data.ad_host = (string) dic["ad_host"];
                data.ad_ratio = Convert.ToInt32(dic["ad_ratio"]);
                if(dic.ContainsKey("ad_banners")){
                    data.ad_banners = AdUnitData.ArrayFromJson((List<object>) dic["ad_banners"]);
                }
                if(dic.ContainsKey("ad_interstitials")){
                    data.ad_interstitials = AdUnitData.ArrayFromJson((List<object>) dic["ad_interstitials"]);
                }
                if(dic.ContainsKey("ad_video_list")){
                    data.ad_video_list = AdUnitData.ArrayFromJson((List<object>) dic["ad_video_list"]);
                }
                return data;
            }
            public static List<AdNetworkData> ArrayFromJson(List<object> items){
                if(items == null) return null;
                if(items.Count == 0) return null;
                List<AdNetworkData> lst = new List<AdNetworkData>();
                for(int i = 0 ; i < items.Count ;i++){
                    lst.Add(FromJson((Dictionary<string,object>) items[i]));
                }
                return lst;
            }
        }

        public class AdUnitData {
            public string ad_unit_id;
            public int ad_unit_ratio;

            public static AdUnitData FromJson(Dictionary<string,object> dic){
                var data = new AdUnitData();
                data.ad_unit_id = (string) dic["ad_unit_id"];
                data.ad_unit_ratio = Convert.ToInt32(dic["ad_unit_ratio"]);
                return data;
            }
            public static List<AdUnitData> ArrayFromJson(List<object> items){
                if(items == null) return null;
                if(items.Count == 0) return null;
                List<AdUnitData> lst = new List<AdUnitData>();
                for(int i = 0 ; i < items.Count ;i++){
                    lst.Add(FromJson((Dictionary<string,object>) items[i]));
                }
                return lst;
            }
        }
        public class AdMediationData {
            public List<AdNetworkData> adnetwork_nonincentive;
            public List<AdNetworkData> adnetwork_incentive;
            public static AdMediationData FromJson(Dictionary<string, object> dic){
                if (dic == null) return null;
                var data = new AdMediationData();
                if (dic.ContainsKey("adnetwork_nonincentive")){
                    data.adnetwork_nonincentive = AdNetworkData.ArrayFromJson((List<object>)dic["adnetwork_nonincentive"]);
                }
                if (dic.ContainsKey("adnetwork_incentive")){
                    data.adnetwork_incentive = AdNetworkData.ArrayFromJson((List<object>)dic["adnetwork_incentive"]);
                }
                
                return data;
            }

            public List<AdNetworkData> MergeNetworkData(){
                var networks = new Dictionary<string,AdNetworkData>();
                if(adnetwork_nonincentive != null){
                    foreach(var n in adnetwork_nonincentive){
                        n.ad_banner_ratio = n.ad_interstitial_ratio = n.ad_ratio;
                        networks.Add(n.ad_host, n);
                    }
                }
                if(adnetwork_incentive != null){
                    foreach(var n in adnetwork_incentive){
                        if(networks.ContainsKey(n.ad_host)){
                            networks[n.ad_host].ad_video_ratio = n.ad_ratio;
                            networks[n.ad_host].ad_video_list = n.ad_video_list;
                        } else {
                            n.ad_video_ratio = n.ad_ratio;
                            networks.Add(n.ad_host,n);
                        }
                    }
                }
                var result = new List<AdNetworkData>();
                foreach(var n in networks){
                    result.Add(n.Value);
                }

                return result;
            }
        }
        #endregion
    }

}
