/*
 * Drives the shop tab: it builds the shop item list from the IAP manager's items, shows the
 * player's coin balance, and grants coins for watching a rewarded ad. OnCreateView binds the logic
 * list to its presenter, while OnFocus and OnLoseFocus bracket each visit by attaching and
 * detaching the shop and purchase handlers and logging how long the screen stayed open. A flag
 * guards the handlers, so repeated focus, lose-focus or disable calls neither double-add nor
 * double-remove them. Ad coins are granted only when the ad reports a reward before it closes.
 */
using System;
using System.Collections.Generic;
using Framework.Ad;
using UI.Logic.Shop;
using UI.Presenters.Shop;
using UnityEngine;
using Util;
using ALNOVIK;
using UnityEngine.UI;

namespace NewScenes.UI
{
    public class ShopViewController : MonoBehaviour, ITabView
    {
        [SerializeField]
        private Text _shopUserCoin;
        [SerializeField]
        private global::UI.Presenters.Shop.ListShopItems _pListShopItems;

        private global::UI.Logic.Shop.ListShopItems _listShopItems;
        /// <summary>
        /// Set by the ad reward event and read when the ad closes, so coins depend on a reward
        /// arriving between ShowRewardedAd and the close event.
        /// </summary>
        private bool _isReceivedReward;
        /// <summary>
        /// True while the shop and IAP handlers are attached; this makes addEventListener and
        /// removeEventListener idempotent.
        /// </summary>
        private bool _isNeedRemoveEventListener;
        /// <summary>
        /// Time.time when the shop gained focus; it is reset to 0 after the close event is logged,
        /// so a second OnLoseFocus logs nothing.
        /// </summary>
        private float _focusStartTime;

        public void OnCreateView ()
        {
            Debug.Log ("OnCreateView Shop");

            _listShopItems = new global::UI.Logic.Shop.ListShopItems ();
            _pListShopItems.AcceptLogic (_listShopItems);

            _listShopItems.FillData (IAPManager.Instance.ListIAPItem);
        }

        public void OnFocus ()
        {
            gameObject.SetActive(true);
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_shop);
            updateToken ();
            addEventListener ();
            TrackingManager.TrackEvent(TrackingManager.EventType.screen_shop_credit);
            _focusStartTime = Time.time;
        }

        public void OnLoseFocus ()
        {
            removeEventListener ();
            // Whole seconds on screen, truncated, are sent as minutes. Example: focus at 10s and
            // close at 100.7s gives 90 seconds, logged as 1.5.
            int durationTimeInSecond = (int)(Time.time - _focusStartTime);
            // Nothing is logged for visits under one second or when no focus start is recorded.
            if (durationTimeInSecond > 0 && _focusStartTime > 0f)
            {
                var parameters = new Dictionary<string, object>();
                float duration = durationTimeInSecond / 60f;
                parameters[TrackingManager.ParameterName.VALUE_TO_SUM] = duration;
                parameters[TrackingManager.ParameterName.CONTENT_ID] = duration;
                parameters[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetDurationGroup(duration);
                TrackingManager.TrackEvent(TrackingManager.EventType.screen_close_shop_credit, parameters);
                _focusStartTime = 0;
            }
        }

        /// <summary>
        /// Detaching here too keeps the handlers off the IAP manager singleton when the view is
        /// deactivated without OnLoseFocus.
        /// </summary>
        void OnDisable ()
        {
            removeEventListener ();
        }

        private void addEventListener ()
        {
            if (!_isNeedRemoveEventListener)
            {
                _pListShopItems.OnViewAds += onViewVideo;
                IAPManager.Instance.OnPurchaseCoinSuccess += onPurchaseCoinSuccess;
                IAPManager.Instance.OnPurchaseCoinFailed += onPurchaseCoinFailed;
                _isNeedRemoveEventListener = true;
            }
        }

        private void removeEventListener ()
        {
            if (_isNeedRemoveEventListener)
            {
                _isNeedRemoveEventListener = false;
                _pListShopItems.OnViewAds -= onViewVideo;
                IAPManager.Instance.OnPurchaseCoinSuccess -= onPurchaseCoinSuccess;
                IAPManager.Instance.OnPurchaseCoinFailed -= onPurchaseCoinFailed;
            }
        }

        private void onPurchaseCoinSuccess (int coin)
        {
            updateToken ();
            SoundManager.Instance.PlayOneShot (AudioTag.EARN_COIN_SHOP);
            // When the purchase came from an out-of-coins prompt, the ReceiveCoin view is not
            // opened here.
            if (!IAPManager.Instance.IsFromOutOfCoins) {
                SceneManager.View ("ReceiveCoin", false, true, new ReceiveCoinController.ReceiveCoinData () { Coins = coin });
            }
        }

        private void onPurchaseCoinFailed ()
        {
        }

        private void onViewVideo ()
        {
            if (AdManager.Instance.IsRewardedAdLoaded())
            {
                _isReceivedReward = false;
                // The ad events are static; these handlers are added for each ad showing and
                // removed again in onRewardAdClosed.
                AdManager.OnRewardedAdReceivedRewardEvent += onRewardAdReceivedRewards;
                AdManager.OnRewardedAdClosedEvent += onRewardAdClosed;
                AdManager.Instance.ShowRewardedAd();
            }
            else
            {
                // With no ad ready, shows the NoVideo view and requests a load so a later tap can
                // succeed; the tap is tracked either way.
                SceneManager.View("NoVideo");
                AdManager.Instance.LoadRewardedAd();
            }
            TrackingManager.TrackEvent(TrackingManager.EventType.button_watch_ads_for_coins);
        }

        private void onRewardAdClosed (string obj)
        {
            // Unsubscribing first makes each showing's handlers run once.
            AdManager.OnRewardedAdReceivedRewardEvent -= onRewardAdReceivedRewards;
            AdManager.OnRewardedAdClosedEvent -= onRewardAdClosed;
            if (_isReceivedReward)
            {
                _isReceivedReward = false;
                int addCoin = XRandom.Range (16, 24);
                // Coins, the achievement unit and the save all happen before the ReceiveCoin view
                // opens and the balance label refreshes.
                G.ProfileService.AddCoin(addCoin);
                G.ProfileService.AddAchievementUnit (Data.Achievement.AchievementID.COMMERCIAL_BREAK, 1);
                G.ProfileService.Save ();
                SceneManager.View ("ReceiveCoin", false, true, new ReceiveCoinController.ReceiveCoinData () { Coins = addCoin });
                updateToken ();
                var paramenters = new Dictionary<string, object>();
                paramenters[TrackingManager.ParameterName.CONTENT_TYPE] = "Rewarded Ads - Free coin - Shop";
                paramenters[TrackingManager.ParameterName.CONTENT_ID] = string.Empty;
                paramenters[TrackingManager.ParameterName.VALUE_TO_SUM] = addCoin;
                TrackingManager.TrackEvent(TrackingManager.EventType.earn_credits, paramenters);
                
                paramenters = new Dictionary<string, object>();
                paramenters[TrackingManager.ParameterName.CONTENT_ID] = "Rewarded Ads - Free coin";
                paramenters[TrackingManager.ParameterName.CONTENT_TYPE] = "Ads";
                TrackingManager.TrackPurchase("Rewarded Ads - Free coin", "rewarded_ads_free_coin", 1, AdManager.Instance.GetAvgAdValue(), "usd", "1001", paramenters);
                
                // The same dictionary is reused, with VALUE_TO_SUM added only after TrackPurchase
                // is called and before log_purchase is tracked.
                paramenters[TrackingManager.ParameterName.VALUE_TO_SUM] = AdManager.Instance.GetAvgAdValue();
                TrackingManager.TrackEvent(TrackingManager.EventType.log_purchase, paramenters);
            }
        }

        private void onRewardAdReceivedRewards (string obj)
        {
            _isReceivedReward = true;
        }

        private void updateToken ()
        {
            _shopUserCoin.text = G.ProfileService.CoinText ();
        }
    }
}
