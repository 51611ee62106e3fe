// Stands in for UnityEngine.EventSystems.IPointerExitHandler: a component told of pointer exit.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
