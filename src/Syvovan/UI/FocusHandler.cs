using UnityEngine;

namespace Syvovan.UI
{
    /// <summary>
    /// Marks an object that may keep the EventSystem selection; InputHandler reverts a selection
    /// of any other object to the last focus.
    /// </summary>
    public class FocusHandler : MonoBehaviour
    {
    }
}
