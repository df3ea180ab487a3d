// Stand-in for UnityEngine.EventSystems.BaseEventData and PointerEventData: the event arguments
// the handler interfaces take. The stand-in raises no input events itself.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
