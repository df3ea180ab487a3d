// Stand-in for UnityEngine.EventSystems.EventSystem: only the members this project calls.
// Unity scenes carry an EventSystem object; the stand-in's scenes are empty, so one is made on
// first use and kept across scene loads. It sends no input events.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    var go = new GameObject("EventSystem");
                    Object.DontDestroyOnLoad(go);
                    _current = go.AddComponent<EventSystem>();
                }
                return _current;
            }
        }

        public int pixelDragThreshold { get; set; } = 10;
    }
}
