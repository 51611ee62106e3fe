// Stands in for UnityEngine.EventSystems.IPointerUpHandler: a component told of pointer up.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
