/*
 * A popup that reports received coins and plays a coin-fly effect. OnActive reads the amount and
 * target corner from ReceiveCoinData. OnShown wires the close button and clones the effect prefab
 * under EffectRoot; the clone flies coins from CollectCoinStart to the chosen target and closes
 * the scene when done. Closing early with the button destroys the clone, and OnHidden removes the
 * button listener so reopening doesn't add a second handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class ReceiveCoinController : ALNOVIK.Controller
    {
        public Canvas MainCanvas;
        public Text Description;
        public Button Close;
        public Transform EffectRoot;
        public global::UI.CollectCoinEffect CoinEffect;
        public Transform CollectCoinStart;
        public Transform[] CollectCoinTargets;
        private int coinAmount;
        private Transform coinTarget;
        private GameObject effect;
        public override string SceneName()
        {
            return "ReceiveCoin";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            // Without ReceiveCoinData, coinAmount and coinTarget keep whatever an earlier
            // activation set.
            if (data != null && data is ReceiveCoinData)
            {
                ReceiveCoinData d = (ReceiveCoinData)data;
                // N0 adds group separators and no decimals; for example 12500 gives "12,500" under
                // a comma-grouping culture.
                Description.text = string.Format("You've received {0} coins!", d.Coins.ToString("N0"));
                coinAmount = d.Coins;
                int coinTargetInt = (int)d.CoinTarget;
                // Defaults to the first target, so an out-of-range enum value falls back to it.
                // Enum values index CollectCoinTargets in order.
                coinTarget = CollectCoinTargets[0];
                if (coinTargetInt >= 0 && coinTargetInt < CollectCoinTargets.Length)
                {
                    coinTarget = CollectCoinTargets[coinTargetInt];
                }
            }
            MainCanvas.worldCamera = Camera.main;
            MainCanvas.sortingLayerName = "CanvasDialog";
        }

        public override void OnShown()
        {
            Close.onClick.AddListener(() => 
            {
                if (effect != null)
                {
                    // Destroys the effect clone when the popup is closed early.
                    Destroy(effect);
                }
                ALNOVIK.SceneManager.Close(true);
                Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.CLOSE_POPUP);
            });

            showCollectCoinEffect();
        }

        public override void OnHidden()
        {
            Close.onClick.RemoveAllListeners();
        }

        public override void OnKeyBack()
        {
            ALNOVIK.SceneManager.Close(true);
        }

        private void showCollectCoinEffect()
        {
            effect = Assets.Clone(CoinEffect.gameObject);
            effect.transform.SetParent(EffectRoot.transform);
            effect.transform.localScale = Vector3.one;
            global::UI.CollectCoinEffect coinEffect = effect.GetComponent<global::UI.CollectCoinEffect>();
            coinEffect.enabled = true;
            coinEffect.StartAnim(coinAmount, CollectCoinStart.position, coinTarget.position, 10f, () =>
            {
                ALNOVIK.SceneManager.Close(true);
            });
        }

        /// <summary>
        /// Data passed when opening this scene: the coin count and which target the coins fly to.
        /// </summary>
        public class ReceiveCoinData : ALNOVIK.Data
        {
            public int Coins;
            public CollectCoinTarget CoinTarget;

            public enum CollectCoinTarget
            {
                TopLeft,
                TopCenter
            }
        }
    }
}
