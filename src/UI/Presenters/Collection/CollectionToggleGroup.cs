/*
 * Keeps a set of ball-type tabs exclusive. While enabled, it listens to each button's click event.
 * When a type is chosen, it lights only the matching buttons and raises OnActiveCollection with
 * that type.
 */
using UnityEngine;
using Data.Collection;

namespace UI.Presenters.Collection
{

    public class CollectionToggleGroup : MonoBehaviour
    {

        [SerializeField]
        private CollectionToggleButton[] _listToggle;
        public delegate void ActiveCollection(BallType type);
        public event ActiveCollection OnActiveCollection;
        void OnEnable()
        {
            foreach (var toggle in _listToggle)
            {
                // Subscribes in OnEnable and unsubscribes in OnDisable, so a disabled group
                // ignores clicks.
                toggle.OnActiveToggle += setToggleActive;
            }
        }

        void OnDisable()
        {
            foreach (var toggle in _listToggle)
            {
                toggle.OnActiveToggle -= setToggleActive;

            }
        }

        public void SetToggleActive(BallType type)
        {
            setToggleActive(type);
        }
        public void setToggleActive(BallType type)
        {

            foreach (var toggle in _listToggle)
            {
                // If the type matches no button, every button is dimmed, and the event below is
                // still raised.
                toggle.SetActive(toggle.Type == type);
            }
            if (OnActiveCollection != null) { OnActiveCollection(type); }
        }
    }
}
