// Stands in for UnityEngine.UI.VerticalLayoutGroup: stacks children; layout is not computed here,
// src only switches it off.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : UIBehaviour
    {
    }
}
