// Stands in for UnityEngine.EventSystems.IPointerEnterHandler: a component told of pointer enter.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
