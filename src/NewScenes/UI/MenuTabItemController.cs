/*
 * Animates a UI tab between its starting size and an enlarged size with DOTween size tweens
 * lasting 0.35 seconds. Start records the initial sizeDelta, so setActive relies on Start having
 * run first.
 */
using DG.Tweening;
using UnityEngine;

namespace NewScenes.UI
{
    public class MenuTabItemController : MonoBehaviour
    {
        private RectTransform _rectTransform;

        private Vector2 _originalSize;

        [SerializeField]
        private float _activeScale = 1.5f;

        private void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            _originalSize = _rectTransform.sizeDelta;
        }

        /// <summary>
        /// Returns the state it switched to: true after growing, false after shrinking. Example: an
        /// original size of 100x40 with scale 1.5 tweens to 150x60.
        /// </summary>
        public bool setActive(bool isActive = true)
        {
            if (isActive)
            {
                return active();
            }
            return deActive();
        }

        private bool active()
        {
            _rectTransform.DOSizeDelta(_originalSize * _activeScale, 0.35f);
            return true;
        }

        private bool deActive()
        {
            _rectTransform.DOSizeDelta(_originalSize, 0.35f);
            return false;
        }
    }
}
