/*
 * One ball-type tab button. A click raises OnActiveToggle with its type, and SetActive swaps its
 * image between the active and disabled sprites.
 */
using Data.Collection;
using UnityEngine;
using UnityEngine.UI;
namespace UI.Presenters.Collection
{
    public class CollectionToggleButton : MonoBehaviour
    {
        [SerializeField]
        private BallType _type;
        [SerializeField]
        private Image _imgGraphics;
        [SerializeField]
        private Sprite _active;
        [SerializeField]
        private Sprite _disable;

        public BallType Type { get { return _type; } }

        public delegate void ActiveToggle(BallType type);
        public event ActiveToggle OnActiveToggle;

        public void OnClick()
        {
            // Only raises the event. The button does not change its own sprite; the group decides
            // that through SetActive.
            if (OnActiveToggle != null) { OnActiveToggle(_type); }
        }
        public void SetActive(bool isActive)
        {
            if (isActive)
            {
                active();
            }
            else
            {
                deActive();
            }
        }
        private void active()
        {
            _imgGraphics.sprite = _active;
        }
        private void deActive()
        {
            _imgGraphics.sprite = _disable;
        }
    }
}
