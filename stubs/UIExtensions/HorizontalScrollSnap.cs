// Stand-in for Unity UI Extensions' HorizontalScrollSnap (UnityEngine.UI.Extensions): a scroll view
// that snaps to whole pages; only the members this project calls. Nothing scrolls or moves:
// GoToScreen only raises OnSelectionPageChangedEvent with the page.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public class SelectionPageChangedEvent : UnityEvent<int>
        {
        }

        /// <summary>Raised with the page each time GoToScreen is called.</summary>
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        /// <summary>The ScrollRect on its own object unless one is set; this stand-in never scrolls it.</summary>
        public ScrollRect _scroll_rect;

        void Awake()
        {
            if (_scroll_rect == null)
            {
                _scroll_rect = GetComponent<ScrollRect>();
            }
        }

        /// <summary>Raises OnSelectionPageChangedEvent with the page.</summary>
        public void GoToScreen(int screenIndex)
        {
            OnSelectionPageChangedEvent.Invoke(screenIndex);
        }
    }
}
