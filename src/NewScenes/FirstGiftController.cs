/*
 * Shows the tutorial reward popup. OnShown records tutorial step 3, adds and saves 150 coins and
 * sends tracking events. Tapping close plays a coin animation, and when it completes, the caller
 * is notified through the callbacks in FirstGiftData and the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class FirstGiftController : ALNOVIK.Controller
    {
        public class FirstGiftData : ALNOVIK.Data
        {
            public System.Action OnShowGameOver;
            public System.Action OnReceivedCoin;
        }

        public Canvas MainCanvas;
        public Button Close;
        public Transform EffectRoot;
        public global::UI.CollectCoinEffect CoinEffect;
        public Transform CollectCoinStart;
        public Transform CollectCoinTarget;

        [SerializeField] Text _title;
        [SerializeField] Text _content;

        FirstGiftData _data;

        public override string SceneName()
        {
            return "FirstGift";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            if (data != null && data is FirstGiftData)
            {
                _data = (FirstGiftData)data;
            }
            else
            {
                // Both callbacks are then null and are skipped in showCollectCoinEffect.
                _data = new FirstGiftData();
            }

            MainCanvas.worldCamera = Camera.main;
            MainCanvas.sortingLayerName = "CanvasDialog";
            _title.text = "GREAT GAME!";
            _content.text = "Hey, that was an amazing start!\nHere is a little gift, have fun :)";
        }

        public override void OnShown()
        {
            // Coins are granted and saved as soon as the popup is shown, before any tap;
            // showCollectCoinEffect adds none itself.
            G.ProfileService.SaveTutorialCurrentStep(3);
            G.ProfileService.AddCoin(150);
            G.ProfileService.Save();
            // Added on each show and removed on the first tap (and in OnHidden), so one showing
            // plays the coin animation once.
            Close.onClick.AddListener(() =>
            {
                Close.onClick.RemoveAllListeners();
                Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.BUTTON);
                showCollectCoinEffect();
            });

            var trackParam = new System.Collections.Generic.Dictionary<string, object>();
            trackParam[TrackingManager.ParameterName.SUCCESS] = "true";
            trackParam[TrackingManager.ParameterName.CONTENT_TYPE] = "Step 2";
            TrackingManager.TrackEvent(TrackingManager.EventType.completed_tutorial, trackParam);

            trackParam = new System.Collections.Generic.Dictionary<string, object>();
            trackParam[TrackingManager.ParameterName.CONTENT_TYPE] = "Tutorial reward";
            trackParam[TrackingManager.ParameterName.CONTENT_ID] = string.Empty;
            // 150 matches the coins added above.
            trackParam[TrackingManager.ParameterName.VALUE_TO_SUM] = 150;
            TrackingManager.TrackEvent(TrackingManager.EventType.earn_credits, trackParam);
        }

        public override void OnHidden()
        {
            // Drops the listener if the popup hides without a tap.
            Close.onClick.RemoveAllListeners();
        }

        void showCollectCoinEffect()
        {
            // A clone of the CoinEffect template is parented under EffectRoot, reset to unit
            // scale, then enabled and started with 150 from the start transform to the target
            // transform.
            var coinEffectObj = Assets.Clone<GameObject>(CoinEffect.gameObject);
            coinEffectObj.transform.SetParent(EffectRoot.transform);
            coinEffectObj.transform.localScale = Vector3.one;
            var collectCoinEff = coinEffectObj.GetComponent<global::UI.CollectCoinEffect>();
            collectCoinEff.enabled = true;
            collectCoinEff.StartAnim(150, CollectCoinStart.position, CollectCoinTarget.position, 3f, ()=> 
            {
                if (_data.OnReceivedCoin != null)
                {
                    _data.OnReceivedCoin();
                }
                ALNOVIK.SceneManager.Close(true);
                if (_data.OnShowGameOver != null)
                {
                    _data.OnShowGameOver();
                }
            });
        }
    }
}
