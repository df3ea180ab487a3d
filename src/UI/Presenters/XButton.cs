/*
 * A clickable UI element driven by button logic. Start records the resting scale. AcceptLogic
 * subscribes to the logic's raycast switch, which enables or disables the element. A click either
 * plays a shrink-and-restore pulse and only then calls the logic's Click, or calls Click at once
 * when the effect is off.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Presenters
{
    using Logic;

    public class XButton
        : MonoBehaviour,
          IAcceptLogic<UI.Logic.XButton>,
          IPointerClickHandler
    {
        [SerializeField]
        private UnityEngine.UI.Button _optButton;
        [SerializeField]
        private bool _hasEffect = true;
        [SerializeField]
        private float _deltaChange = 0.1f;
        [SerializeField]
        private float _speed = 0.1f;
        /// <summary>
        /// Set by the logic's SetRaycast. A click that arrives while this is false is ignored here.
        /// </summary>
        private bool _isEnable = true;

        private UnityEngine.UI.Graphic _graphicsComponent;
        private UI.Logic.XButton _logic;
        /// <summary>
        /// Captured in Start, so a scale change made later is not treated as the resting size.
        /// </summary>
        private Vector3 _originScale;

        private void Start()
        {
            _originScale = transform.localScale;
        }

        public void AcceptLogic(UI.Logic.XButton logic)
        {
            _logic = logic;
            _logic.SetRaycast += isRaycast =>
            {
                _isEnable = isRaycast;

                // A serialized Button has its interactable flag switched. Without one,
                // raycastTarget is switched on this object's Graphic, which is fetched the first
                // time it is needed.
                if (_optButton != null)
                {
                    _optButton.interactable = isRaycast;
                }
                else
                {
                    if (_graphicsComponent == null)
                    {
                        _graphicsComponent = GetComponent<UnityEngine.UI.Graphic>();
                    }
                    _graphicsComponent.raycastTarget = isRaycast;
                }

            };
            logic.PresenterReady();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_isEnable) { return; }
            if (_hasEffect)
            {
                var sequence = DOTween.Sequence();
                // DOScale with a float sets all three axes to one value; the next step restores
                // the full original vector. With the defaults and a scale of 1, the element
                // shrinks to 0.9 over 0.1 s and returns over 0.1 s.
                sequence.Append(transform.DOScale(_originScale.x - _deltaChange, _speed));
                sequence.Append(transform.DOScale(_originScale, _speed));
                // Click fires only when the 0.2 s pulse completes, using unscaled time so it also
                // works while paused.
                sequence.Play().SetUpdate(true).OnComplete(() =>
                {
                    _logic.Click();
                });
            }
            else
            {
                _logic.Click();
            }
        }
    }
}
