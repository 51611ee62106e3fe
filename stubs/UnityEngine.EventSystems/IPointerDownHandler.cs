// Stands in for UnityEngine.EventSystems.IPointerDownHandler: a component told of pointer down.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
