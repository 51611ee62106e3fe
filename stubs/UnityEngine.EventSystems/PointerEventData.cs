// Stands in for UnityEngine.EventSystems.PointerEventData: the argument of the pointer handlers.
// The handlers in src read nothing from it.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public EventSystem eventSystem;

        public PointerEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }
}
