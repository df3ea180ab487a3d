/*
 * Shows the game-over screen with the current level, best level and coin total. OnActive fills the
 * texts and creates three logic buttons that forward clicks to the Replay, SwitchBall and Close
 * actions the caller assigns. OnShown binds them to the presenter buttons and, unless IsDoOMC is
 * set, shows an interstitial and sets _isShowAd so OnHidden loads the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class GameoverController : ALNOVIK.Controller
    {
        public class GameOverObjectData : ALNOVIK.Data
        {
            public int CurrentLevel;
            public bool IsDoOMC;
        }

        /// <summary>
        /// These actions are read at click time, so they may be assigned after OnActive; a click
        /// whose action is null does nothing.
        /// </summary>
        public System.Action Replay;
        public System.Action SwitchBall;
        public System.Action Close;

        [SerializeField]
        global::UI.Presenters.XButton _switchBall;
        [SerializeField]
        global::UI.Presenters.XButton _replay;
        [SerializeField]
        global::UI.Presenters.XButton _close;

        [SerializeField]
        Text _currentLevel;
        [SerializeField]
        Text _bestLevel;
        [SerializeField]
        Text _coin;
        [SerializeField]
        Text _funfact; 

        [SerializeField]
        Text _title;

        global::UI.Logic.XButton _logicSwitchBall;
        global::UI.Logic.XButton _logicReplay;
        global::UI.Logic.XButton _logicClose;

        GameOverObjectData _data;

        bool _isShowAd;

        public override string SceneName()
        {
            return "GameOver";
        }
        public override void OnActive(ALNOVIK.Data data)
        {
            // Texts and logic buttons are built only for GameOverObjectData; other data leaves the
            // previous showing's values in place.
            if (data != null && data is GameOverObjectData){

                _data = (GameOverObjectData)data;
                _currentLevel.text = _data.CurrentLevel.ToString();
                _bestLevel.text = G.ProfileService.BestLevel.ToString();
                _coin.text = G.ProfileService.CoinText();

                _funfact.gameObject.SetActive(false);

                _title.text = "YOUR LEVEL";



                // New logic objects are created for each showing, so handlers from an earlier
                // showing are not carried over.
                _logicSwitchBall = new global::UI.Logic.XButton();
                _logicReplay = new global::UI.Logic.XButton();
                _logicClose = new global::UI.Logic.XButton();

                _logicSwitchBall.OnClick += (target) => {
                    if(SwitchBall != null)
                    {
                        SwitchBall();
                    }
                };
                _logicReplay.OnClick += (target) => {
                    if (Replay != null)
                    {
                        Replay();
                    }
                };
                _logicClose.OnClick += (target) => {
                    if (Close != null)
                    {
                        Close();
                    }
                };
            }
        }

        public override void OnShown()
        {
            _switchBall.AcceptLogic(_logicSwitchBall);
            _replay.AcceptLogic(_logicReplay);
            _close.AcceptLogic(_logicClose);
            // When IsDoOMC is true, the ad is skipped, and because _isShowAd is false, so is the
            // preload on hide.
            if (!_data.IsDoOMC)
            {
                _isShowAd = true;
                onShowComplete();
            }
            else
            {
                _isShowAd = false;
            }
        }

        public override void OnHidden()
        {
            if (_isShowAd)
                Framework.Ad.AdManager.Instance.LoadInterstitial();
        }

        /// <summary>
        /// An empty override: the back key does nothing on this screen.
        /// </summary>
        public override void OnKeyBack()
        {

        }

        void onShowComplete()
        {
            StartCoroutine(showAds());
        }

        IEnumerator showAds()
        {
            // Waits 0.2 s and then until the end of the frame before checking the ad.
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForEndOfFrame();

            // Tracking happens only when an interstitial is loaded; ShowInterstitial below is
            // called either way.
            if (Framework.Ad.AdManager.Instance.IsInterstitialLoaded())
            {
                var trackParam = new Dictionary<string, object>();
                trackParam[TrackingManager.ParameterName.CONTENT_ID] = "Interstitial Ads - Game Over";
                trackParam[TrackingManager.ParameterName.CONTENT_TYPE] = "Ads";

                TrackingManager.TrackPurchase("Interstitial Ads - Game Over",
                                              "interstitial_ads_gameover",
                                              1,
                                              Framework.Ad.AdManager.Instance.GetAvgAdValue(),
                                              "usd",
                                              "1002",
                                              trackParam);

                // The same dictionary, now with the average ad value added, is reused for the
                // log_purchase event.
                trackParam[TrackingManager.ParameterName.VALUE_TO_SUM] = Framework.Ad.AdManager.Instance.GetAvgAdValue();
                TrackingManager.TrackEvent(TrackingManager.EventType.log_purchase, trackParam);
            }

            Framework.Ad.AdManager.Instance.ShowInterstitial();
        }
    }
}
