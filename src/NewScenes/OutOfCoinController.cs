/*
 * Shows the not-enough-coins popup, offering a coin purchase or a rewarded video for a smaller
 * random amount. OnShown creates the three logic buttons, binds them to their presenters and
 * subscribes to purchase success; OnHidden removes that subscription. A rewarded ad adds coins
 * only if the reward event fired before the ad closed. Both the ad path and the purchase path end
 * by opening the ReceiveCoin panel, whose OnHidden callback calls SceneManager.Close().
 */
using UI.Presenters;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace NewScenes
{
    public class OutOfCoinController : ALNOVIK.Controller
    {
        [SerializeField]
        public XButton WatchAdBtn;

        [SerializeField]
        public XButton PurchaseBtn;

        [SerializeField]
        public XButton CloseBtn;
        private global::UI.Logic.XButton _watchAdBtn;
        private global::UI.Logic.XButton _purchaseBtn;
        private global::UI.Logic.XButton _closeBtn;
        private bool _isReceivedReward;
        public Canvas MainCanvas;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _content;

        [SerializeField]
        private Text _watch;
        [SerializeField]
        private Text _buynow;

        public override string SceneName()
        {
            return "OutOfCoin";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            _title.text = "NOT ENOUGH COINS!";
            // The amount and price here are fixed text; the purchase button buys whatever item
            // sits at index 1 of ListIAPItem.
            _content.text = "Buy 480 COINS for $1.99\nor\nWatch a video for lesser amount.";
            _watch.text = "WATCH";
            _buynow.text = "BUY NOW";
        }

        public override void OnShown()
        {
            _watchAdBtn = new global::UI.Logic.XButton();
            _watchAdBtn.OnClick += target => { onViewVideo(); };
            _purchaseBtn = new global::UI.Logic.XButton();
            // Buys the product whose bundle id is stored at index 1 of the IAP item list.
            _purchaseBtn.OnClick += target => { IAPManager.Instance.BuyProductID(IAPManager.Instance.ListIAPItem[1].BundleId); };
            _closeBtn = new global::UI.Logic.XButton();
            _closeBtn.OnClick += target =>
            {
                Debug.Log("Out of coin close");
                ALNOVIK.SceneManager.Close(true);
            };
            WatchAdBtn.AcceptLogic(_watchAdBtn);
            PurchaseBtn.AcceptLogic(_purchaseBtn);
            CloseBtn.AcceptLogic(_closeBtn);
            IAPManager.Instance.OnPurchaseCoinSuccess += onPurchaseCoinSuccess;
            MainCanvas.worldCamera = Camera.main;
            // This popup uses the "CanvasDialog" sorting layer, while the one-more-chance popup
            // uses "Canvas".
            MainCanvas.sortingLayerName = "CanvasDialog";
        }

        public override void OnHidden()
        {
            IAPManager.Instance.OnPurchaseCoinSuccess -= onPurchaseCoinSuccess;
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close();
        }

        private void onViewVideo()
        {
            // Unlike the one-more-chance popup, this path does not pause time or reset
            // _isReceivedReward before showing the ad.
            if (Framework.Ad.AdManager.Instance.IsRewardedAdLoaded())
            {
                Framework.Ad.AdManager.OnRewardedAdReceivedRewardEvent += onRewardAdReceivedRewards;
                Framework.Ad.AdManager.OnRewardedAdClosedEvent += onRewardAdClosed;
                Framework.Ad.AdManager.Instance.ShowRewardedAd();
            }
            else
            {
                ALNOVIK.SceneManager.View("NoVideo");
                Framework.Ad.AdManager.Instance.LoadRewardedAd();
            }
            TrackingManager.TrackEvent(TrackingManager.EventType.button_watch_ads_for_coins);
        }

        private void onRewardAdClosed(string obj)
        {
            // Both handlers are removed on every close, rewarded or not, so each ad showing
            // subscribes them again.
            Framework.Ad.AdManager.OnRewardedAdReceivedRewardEvent -= onRewardAdReceivedRewards;
            Framework.Ad.AdManager.OnRewardedAdClosedEvent -= onRewardAdClosed;
            if (_isReceivedReward)
            {
                _isReceivedReward = false;
                // The coin reward is drawn from XRandom.Range with bounds 16 and 24, then added,
                // counted toward COMMERCIAL_BREAK and saved before the panel opens.
                int coins = XRandom.Range(16, 24);
                G.ProfileService.AddCoin(coins);
                G.ProfileService.AddAchievementUnit(Data.Achievement.AchievementID.COMMERCIAL_BREAK);
                G.ProfileService.Save();

                showCoinReceivedPanel(coins);

                // Two tracking calls follow: earn_credits with the coin amount, then a purchase
                // event valued at the average ad value.
                System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
                customData[TrackingManager.ParameterName.CONTENT_TYPE] = "Rewarded Ads - Free coin - NEC";
                customData[TrackingManager.ParameterName.CONTENT_ID] = string.Empty;
                customData[TrackingManager.ParameterName.VALUE_TO_SUM] = coins;
                TrackingManager.TrackEvent(TrackingManager.EventType.earn_credits, customData);

                customData = new System.Collections.Generic.Dictionary<string, object>();
                customData[TrackingManager.ParameterName.CONTENT_ID] = "Rewarded Ads - Free coin";
                customData[TrackingManager.ParameterName.CONTENT_TYPE] = "Ads";
                TrackingManager.TrackPurchase("Rewarded Ads - Free coin", "rewarded_ads_free_coin", 1, Framework.Ad.AdManager.Instance.GetAvgAdValue(), "usd", "1001", customData);
            }
        }

        private void onRewardAdReceivedRewards(string obj)
        {
            _isReceivedReward = true;
        }

        private void onPurchaseCoinSuccess(int coins)
        {
            // A successful coin purchase goes to the same ReceiveCoin panel as an ad reward.
            showCoinReceivedPanel(coins);
        }

        private void showCoinReceivedPanel(int coins)
        {
            // The ReceiveCoin panel gets the coin count, and its OnHidden callback calls
            // SceneManager.Close().
            ALNOVIK.SceneManager.View("ReceiveCoin", false, true, new ReceiveCoinController.ReceiveCoinData()
            {
                Coins = coins,
                OnHidden = delegate (ALNOVIK.Controller controller)
                {
                    ALNOVIK.SceneManager.Close();
                },
            });
        }
    }
}
