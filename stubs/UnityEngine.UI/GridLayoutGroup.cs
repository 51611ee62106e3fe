// Stands in for UnityEngine.UI.GridLayoutGroup: src names it only in a `using static`.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
    }
}
