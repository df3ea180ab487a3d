/*
 * Drives the in-battle menu bar and its pause state by sliding the menu root and the gameplay
 * camera together with DOTween. Show must run first, since it shows the root and computes how far
 * the camera moves. ShowPausedMenu and HidePausedMenu then animate opposite offsets, and ForceHide
 * applies the hide offset instantly. The tweens run on unscaled time, so they keep playing while
 * the game's time scale is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Battle.Menu
{
    public class MenuController : MonoBehaviour
    {

        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private GameObject _boders;

        [SerializeField]
        private GameObject _pausedPanel;

        [SerializeField]
        private Camera _gameplayCamera;

        [SerializeField]
        private RectTransform _canvasRectTransform;

        [SerializeField]
        private Text _pausedText;

        [SerializeField]
        Image _pausedBackground;

        [SerializeField]
        private Image _pausedIcon;

        [SerializeField]
        private Sprite _normalSprite;

        [SerializeField]
        private Sprite _resumeSprite;

        /// <summary>
        /// Distance in canvas units that the menu root moves up when paused.
        /// </summary>
        private const float DeltaMove = 230f;
        private const float DurationInSeconds = 0.4f;

        private Tweener _currentTween;
        private Tweener _currentCameraTween;

        /// <summary>
        /// World-space equivalent of DeltaMove; it is set in Show and stays zero until then.
        /// </summary>
        float _cameraDeltaMove;

        private void Start()
        {
            // Fades the paused text out over 0.5 s and back again, forever, independent of the
            // time scale.
            _pausedText.DOFade(0.0F, 0.5F).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        }

        public void HideAll()
        {
            _root.SetActive(false);
            _boders.SetActive(false);
            _pausedText.gameObject.SetActive(false);
            _pausedBackground.gameObject.SetActive(false);
            setPauseIcon(false);
        }

        public void Show()
        {
            _root.SetActive(true);
            _boders.SetActive(true);
            _pausedPanel.SetActive(false);
            // Converts the UI offset to world units: the fraction of canvas height times the
            // camera's visible height. Example: a canvas height of 1920 and an orthographic size
            // of 8 give 230 / 1920 * 16 ≈ 1.92 units.
            float deltaMoveRatio = DeltaMove / _canvasRectTransform.sizeDelta.y;
            _cameraDeltaMove = deltaMoveRatio * _gameplayCamera.orthographicSize * 2f;
            _pausedText.gameObject.SetActive(false);
            _pausedBackground.gameObject.SetActive(false);
            setPauseIcon(false);
        }

        public void ShowPausedMenu()
        {
            // Completing running tweens first means the new move is measured from where the
            // previous one ends.
            finishCurrentTweenIfAny();
            _pausedPanel.SetActive(true);
            _currentTween = _root.transform.DOLocalMoveY(_root.transform.transform.localPosition.y + DeltaMove, DurationInSeconds).SetUpdate(true);
            _currentCameraTween = _gameplayCamera.gameObject.transform.DOMoveY(_gameplayCamera.gameObject.transform.position.y - _cameraDeltaMove, DurationInSeconds).SetUpdate(true);
            _pausedText.gameObject.SetActive(true);
            _pausedBackground.gameObject.SetActive(true);
            setPauseIcon(true);
        }

        public void HidePausedMenu()
        {
            finishCurrentTweenIfAny();
            _pausedPanel.SetActive(false);
            _currentTween = _root.transform.DOLocalMoveY(_root.transform.localPosition.y - DeltaMove, DurationInSeconds).SetUpdate(true);
            _currentCameraTween = _gameplayCamera.gameObject.transform.DOMoveY(_gameplayCamera.gameObject.transform.position.y + _cameraDeltaMove, DurationInSeconds).SetUpdate(true);
            _pausedText.gameObject.SetActive(false);
            _pausedBackground.gameObject.SetActive(false);
            setPauseIcon(false);
        }

        /// <summary>
        /// Applies the same offsets as HidePausedMenu without animation, so it balances one earlier
        /// ShowPausedMenu.
        /// </summary>
        public void ForceHide()
        {
            finishCurrentTweenIfAny();
            _pausedPanel.SetActive(false);
            _root.transform.localPosition = new Vector3(_root.transform.localPosition.x, _root.transform.localPosition.y - DeltaMove, _root.transform.localPosition.z);
            _gameplayCamera.gameObject.transform.position = new Vector3(_gameplayCamera.gameObject.transform.position.x, _gameplayCamera.gameObject.transform.position.y + _cameraDeltaMove, _gameplayCamera.gameObject.transform.position.z);
            _pausedText.gameObject.SetActive(false);
            _pausedBackground.gameObject.SetActive(false);
            setPauseIcon(false);
        }

        /// <summary>
        /// Only the camera tween is checked; it starts together with the root tween and lasts just
        /// as long.
        /// </summary>
        public bool IsFinishedTween()
        {
            if (_currentCameraTween == null) { return true; }
            if (!_currentCameraTween.IsPlaying()) { return true; }
            return false;
        }

        /// <summary>
        /// Complete jumps each tween to its end value before the reference is dropped.
        /// </summary>
        private void finishCurrentTweenIfAny()
        {
            if (_currentCameraTween != null)
            {
                _currentCameraTween.Complete();
                _currentCameraTween = null;
            }
            if (_currentTween != null)
            {
                _currentTween.Complete();
                _currentTween = null;
            }
        }

        private void setPauseIcon(bool isPaused)
        {
            _pausedIcon.sprite = isPaused ? _resumeSprite : _normalSprite;
            // Resizes the icon to the new sprite's native size, since the two sprites may differ
            // in size.
            _pausedIcon.SetNativeSize();
        }
    }
}
