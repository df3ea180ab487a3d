/*
 * Shows a dialog announcing a newly collected ball. OnActive places the canvas on the dialog
 * sorting layer, fades it in over half a second and fills the sprite, name and type from the
 * passed ball data. OnShown wires the close button: a click only plays a sound, and when the
 * button's click effect reports done, the dialog fades out and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace NewScenes
{
    public class CollectBallController : ALNOVIK.Controller
    {
        public class CollectBallData : ALNOVIK.Data
        {
            public Sprite BallSprite;
            public string BallName;
            public string BallType;
            public Color BallColor;
        }

        [SerializeField]
        Canvas _mainCanvas;
        [SerializeField]
        Button _btnClose;
        [SerializeField]
        Image _ballCollected;
        [SerializeField]
        Text _ballName;
        [SerializeField]
        Text _ballType;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        Text _title;
        [SerializeField]
        Text _colectBtnText;

        public override string SceneName()
        {
            return "CollectBall";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            _mainCanvas.worldCamera = Camera.main;
            _mainCanvas.sortingLayerName = "CanvasDialog";

            // Alpha is reset to 0 so the 0.5 s fade starts from fully transparent, whatever a
            // previous showing left behind.
            _canvasGroup.alpha = 0f;
            _canvasGroup.DOFade(1f, 0.5f);

            _title.text = "CONGRATULATIONS!";
            _colectBtnText.text = "COLLECT";

            // With null data, the sprite, name and type keep whatever they held before, while the
            // title and button text are still reset.
            if (data != null)
            {
                // This is a direct cast, not an is-check, so any other Data subtype throws
                // InvalidCastException here.
                CollectBallData ballData = (CollectBallData)data;
                _ballCollected.sprite = ballData.BallSprite;
                _ballName.text = ballData.BallName;
                _ballType.text = ballData.BallType;
                _ballType.color = ballData.BallColor;
            }
        }

        public override void OnShown()
        {
            // Listeners are cleared first so repeated showings do not stack sound handlers.
            _btnClose.onClick.RemoveAllListeners();
            var clickEffect = _btnClose.GetComponent<ButtonClickEffect>();
            if (clickEffect != null) clickEffect.OnEffectDone = () =>
            {
                // Listeners are removed before the 0.5 s fade, so further taps play no sound while
                // the dialog closes.
                _btnClose.onClick.RemoveAllListeners();
                _canvasGroup.DOFade(0f, 0.5f).OnComplete(() =>
                {
                    ALNOVIK.SceneManager.Close(false);
                });
            };


            _btnClose.onClick.AddListener(() => {
                Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.BUTTON);
            });
        }
    }
}
