using DG.Tweening;
using UnityEngine;

namespace UI.Presenters
{
    /// <summary>
    /// Progress bar presenter: the fill is scaled on x to the logic's percent, as the stat bars of
    /// BallInfoController are.
    /// </summary>
    public class XProcessbar : MonoBehaviour, IAcceptLogic<UI.Logic.XProcessbar>
    {
        [SerializeField]
        private Transform _fill;
        [SerializeField]
        private float _animTime = 0.2f;

        public void AcceptLogic(UI.Logic.XProcessbar logic)
        {
            // Without an assigned fill, this object itself is scaled.
            if (_fill == null)
            {
                _fill = transform;
            }
            logic.ValueSetter = (percent, isPlayAnim) =>
            {
                // A running fill tween is dropped, so the last value set always wins.
                DOTween.Kill(_fill);
                if (isPlayAnim)
                {
                    _fill.DOScaleX(percent, _animTime);
                }
                else
                {
                    var scale = _fill.localScale;
                    scale.x = percent;
                    _fill.localScale = scale;
                }
            };
            // Pushes the percent the logic already holds.
            logic.PresenterReady();
        }
    }
}
