using UnityEngine;

namespace Syvovan.UI
{
    /// <summary>
    /// The root of a laid-out UI part: SetLayout rebuilds the look of every UIElement under it from
    /// its layout node in its current state. Nodes without their own config use LayoutConfig.
    /// </summary>
    public class UILayout : MonoBehaviour
    {
        public UILayoutConfig LayoutConfig;

        public void SetLayout()
        {
            foreach (var element in GetComponentsInChildren<UIElement>(true))
            {
                if (!element.WithLayout || element.Layout == null)
                    continue;
                if (!element.Layout.Config)
                    element.Layout.Config = LayoutConfig;
                element.Layout.BuildProperty(element.gameObject, element.State);
            }
        }
    }
}
