// Stand-in for UnityEngine.UI.ScrollRect: only the members this project calls. It holds its
// values and scrolls nothing; setting the position to a new value raises onValueChanged with it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        // 1 is the top of the list, where a new scroll view starts.
        private float _verticalNormalizedPosition = 1f;

        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public float verticalNormalizedPosition
        {
            get { return _verticalNormalizedPosition; }
            set
            {
                if (_verticalNormalizedPosition == value)
                    return;
                _verticalNormalizedPosition = value;
                onValueChanged.Invoke(new Vector2(0f, value));
            }
        }

        // Ends any inertia; the stand-in has none.
        public void StopMovement()
        {
        }
    }
}
