// Stands in for UnityEngine.UI.Button: onClick is invoked by whoever presses it (the host or a test).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
