/*
 * Offers a second chance after a loss: watch a rewarded ad or pay coins to clear rows, or tap the
 * panel to give up. The opener passes the coin cost in OneMoreChanceObjectData and reacts through
 * the public action fields. OnActive, given that data, creates the three logic buttons and
 * subscribes their handlers; OnShown binds them to the presenters, so activation must come first.
 * The ad path subscribes to the ad manager's static events and pauses time. When the ad closes,
 * time resumes and the handlers are removed, and the popup closes and reports success only if the
 * reward event fired. The coin path either spends the cost or opens the out-of-coin popup.
 */
using UI.Presenters;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace NewScenes
{
    public class OMCController : ALNOVIK.Controller
    {
        [SerializeField]
        private Text _costText;

        /// <summary>
        /// Buttons
        /// </summary>
        [Header("Buttons")]
        [SerializeField]
        private XButton _watchAds;

        [SerializeField]
        private XButton _payCoin;

        [SerializeField]
        private Button _watchAdsButton;

        [SerializeField]
        private Button _payCoinButton;

        [SerializeField]
        private XButton _panelBt;

        /// <summary>
        /// Texts
        /// </summary>
        [Header("Texts")]
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _content;

        [SerializeField]
        private Text _cleanButtonText;

        /// <summary>
        /// Logic buttons created in OnActive and handed to the presenter buttons in OnShown.
        /// </summary>
        private global::UI.Logic.XButton _logicWatchAds;
        private global::UI.Logic.XButton _logicPayCoin;
        private global::UI.Logic.XButton _logicPanelBt;

        /// <summary>
        /// Only Cost is read here, both for the label and for the payment check.
        /// </summary>
        private OneMoreChanceObjectData _data;

        /// <summary>
        /// Callbacks set by whoever opens the popup, each null-checked before use: TimeUpAction on
        /// giving up, PayCoinAction after paying, WatchAdsSuccessAction after a rewarded ad, and
        /// UpdateCoin after the out-of-coin popup hides.
        /// </summary>
        public System.Action TimeUpAction;
        public System.Action PayCoinAction;
        public System.Action WatchAdsSuccessAction;
        public System.Action UpdateCoin;

        /// <summary>
        /// Set by the reward event and read in the closed handler, which tells a fully watched ad
        /// from one closed early.
        /// </summary>
        private bool _isReceivedReward;

        public Canvas MainCanvas;

        public override string SceneName()
        {
            return "OneMoreChance";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            if (data != null && data is OneMoreChanceObjectData)
            {
                _data = (OneMoreChanceObjectData)data;
                _costText.text = $"{_data.Cost}";

                _title.text = "A LITTLE HELP!";
                _content.text = "Watch a video to clean up 4 rows\nor\nUse coins to clean up 3!";
                _cleanButtonText.text = "CLEAN 3 ROWS";

                _logicWatchAds = new global::UI.Logic.XButton();
                _logicPayCoin = new global::UI.Logic.XButton();
                _logicPanelBt = new global::UI.Logic.XButton();

                _logicWatchAds.OnClick += onWatchAds;
                _logicPayCoin.OnClick += onPayCoin;
                _logicPanelBt.OnClick += (global::UI.Logic.XButton _) => { countDown(); };
                IAPManager.Instance.OnPurchaseCoinSuccess += onPurchaseCoinSuccess;
                // The ad button starts disabled when no rewarded ad is loaded; Update turns it on
                // once one arrives.
                _watchAdsButton.interactable = Framework.Ad.AdManager.Instance.IsRewardedAdLoaded();
            }
        }

        public override void OnShown()
        {
            _watchAds.AcceptLogic(_logicWatchAds);
            _payCoin.AcceptLogic(_logicPayCoin);
            _panelBt.AcceptLogic(_logicPanelBt);
            // The canvas is rendered by the main camera on the "Canvas" sorting layer.
            MainCanvas.worldCamera = Camera.main;
            MainCanvas.sortingLayerName = "Canvas";
        }

        public override void OnHidden()
        {
            _logicWatchAds.OnClick -= onWatchAds;
            _logicPayCoin.OnClick -= onPayCoin;
            IAPManager.Instance.OnPurchaseCoinSuccess -= onPurchaseCoinSuccess;
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close();
        }

        public void Update()
        {
            // Polled every frame, and it only ever enables the button, never disables it again.
            if (!_watchAdsButton.interactable && Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
            {
                _watchAdsButton.interactable = true;
            }
        }

        private void countDown()
        {
            SoundManager.Instance.PlayOneShot(AudioTag.CLOSE_POPUP);
            onTimeUp();
        }

        private void onWatchAds(global::UI.Logic.XButton target)
        {
            // An ad is shown only when the button is enabled and an ad is loaded; otherwise the
            // NoVideo popup opens and a new load is requested.
            if (_watchAdsButton.interactable && Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
            {
                _isReceivedReward = false;
                Framework.Ad.AdManager.OnRewardedAdReceivedRewardEvent += onRewardAdReceivedRewards;
                Framework.Ad.AdManager.OnRewardedAdClosedEvent += onRewardAdClosed;
                Framework.Ad.AdManager.Instance.ShowRewardedAd();
                // A time scale of 0 freezes time-scaled game time while the ad plays;
                // onRewardAdClosed sets it back to 1.
                Time.timeScale = 0f;
            }
            else
            {
                ALNOVIK.SceneManager.View("NoVideo");
                Framework.Ad.AdManager.Instance.LoadRewardedAd();
            }
            TrackingManager.TrackEvent(TrackingManager.EventType.button_watch_ads_to_cont);
        }

        private void onRewardAdReceivedRewards(string data)
        {
            _isReceivedReward = true;
        }

        private void onRewardAdClosed(string data)
        {
            Time.timeScale = 1f;
            // Both handlers are removed on every close, rewarded or not, so a later ad shown
            // elsewhere does not call into this popup.
            Framework.Ad.AdManager.OnRewardedAdReceivedRewardEvent -= onRewardAdReceivedRewards;
            Framework.Ad.AdManager.OnRewardedAdClosedEvent -= onRewardAdClosed;
            if (_isReceivedReward)
            {
                _isReceivedReward = false;
                G.ProfileService.AddAchievementUnit(Data.Achievement.AchievementID.COMMERCIAL_BREAK);
                G.ProfileService.Save();
                ALNOVIK.SceneManager.Close();
                // The popup is closed before the success callback runs.
                if (WatchAdsSuccessAction != null)
                {
                    WatchAdsSuccessAction.Invoke();
                }

                var customData = new System.Collections.Generic.Dictionary<string, object>();
                customData[TrackingManager.ParameterName.CONTENT_ID] = "Rewarded Ads - OMC";
                customData[TrackingManager.ParameterName.CONTENT_TYPE] = "Ads";
                // The average ad value is reported as a purchase in USD, then sent again as
                // VALUE_TO_SUM in a log_purchase event that reuses the same dictionary.
                TrackingManager.TrackPurchase("Rewarded Ads - OMC", "rewarded_ads_omc", 1, Framework.Ad.AdManager.Instance.GetAvgAdValue(), "usd", "1000", customData);
                customData[TrackingManager.ParameterName.VALUE_TO_SUM] = Framework.Ad.AdManager.Instance.GetAvgAdValue();
                TrackingManager.TrackEvent(TrackingManager.EventType.log_purchase, customData);
            }
        }

        private void onPayCoin(global::UI.Logic.XButton target)
        {
            if (_payCoinButton.interactable)
            {
                // Example: with Cost 50, a balance of 50 pays and closes the popup, while a
                // balance of 49 opens the out-of-coin popup.
                if (_data.Cost <= G.ProfileService.Coin)
                {
                    G.ProfileService.SubCoin(_data.Cost);
                    ALNOVIK.SceneManager.Close();
                    if (PayCoinAction != null)
                    {
                        PayCoinAction.Invoke();
                    }
                    System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
                    customData[TrackingManager.ParameterName.CONTENT_TYPE] = "OMC";
                    customData[TrackingManager.ParameterName.VALUE_TO_SUM] = _data.Cost;
                    TrackingManager.TrackEvent(TrackingManager.EventType.spent_credits, customData);
                }
                else
                {
                    showOutOfCoin();
                }
            }
        }

        private void showOutOfCoin()
        {
            // The out-of-coin popup gets a data object whose OnHidden invokes UpdateCoin, so the
            // opener can refresh after coins may have been bought.
            ALNOVIK.SceneManager.View("OutOfCoin", false, true, new ALNOVIK.Data()
            {
                OnShown = delegate (ALNOVIK.Controller controller)
                {

                },
                OnHidden = delegate (ALNOVIK.Controller controller)
                {
                    if (UpdateCoin != null)
                    {
                        UpdateCoin.Invoke();
                    }
                },
            });
        }

        private void onTimeUp()
        {
            // Giving up closes the popup with Close(false), then invokes TimeUpAction and sends
            // the skip event.
            ALNOVIK.SceneManager.Close(false);
            if (TimeUpAction != null)
            {
                TimeUpAction.Invoke();
            }
            TrackingManager.TrackEvent(TrackingManager.EventType.button_skip_to_final_gameover);
        }

        private void onPurchaseCoinSuccess(int coin)
        {

        }
    }

    /// <summary>
    /// Payload for opening the one-more-chance popup; the controller above reads only Cost from it.
    /// </summary>
    public class OneMoreChanceObjectData : ALNOVIK.Data
    {
        public int CurrentLevel;
        public int BestLevel;
        public int Coin;
        public int Cost;
    }
}
