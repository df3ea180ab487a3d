/*
 * Shows the dialog for having collected every ball, with a fixed title, message and button text on
 * the dialog sorting layer. The close button plays a sound on click, and the dialog closes when
 * the button's click effect reports done. Listeners are dropped at that point and again when the
 * dialog hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NewScenes
{
    public class CollectedAllBallsController : ALNOVIK.Controller
    {
        [SerializeField]
        Canvas _mainCanvas;
        [SerializeField]
        Button _btnClose;

        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        Text _title;
        [SerializeField]
        Text _content;
        [SerializeField]
        Text _closeText;

        public override string SceneName()
        {
            return "CollectedAllBalls";
        }

        public override void OnActive(ALNOVIK.Data data)
        {
            _mainCanvas.worldCamera = Camera.main;
            _mainCanvas.sortingLayerName = "CanvasDialog";
            _title.text = "CONGRATULATIONS!";
            _content.text = "You’ve collected all balls.\nMore coming soon.";
            _closeText.text = "CLOSE";
        }

        public override void OnShown()
        {
            // Listeners are cleared first so each showing holds a single sound listener.
            _btnClose.onClick.RemoveAllListeners();
            var clickEffect = _btnClose.GetComponent<ButtonClickEffect>();
            if (clickEffect != null) clickEffect.OnEffectDone = () =>
            {
                // Listeners are cleared before Close so taps during the closing transition do
                // nothing.
                _btnClose.onClick.RemoveAllListeners();
                ALNOVIK.SceneManager.Close(true);
            };


            _btnClose.onClick.AddListener(() => {
                Util.SoundManager.Instance.PlayOneShot(Util.AudioTag.BUTTON);
            });
        }

        public override void OnHidden()
        {
            _btnClose.onClick.RemoveAllListeners();
        }
    }
}
