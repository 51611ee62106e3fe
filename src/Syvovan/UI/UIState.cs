/*
 * Visual states of a UI element, including focus combined with hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Syvovan.UI {
    public enum UIState {
        Prebuild, Normal, Hover, Disabled, Focused, FocusedHover
    }
}
