/*
 * Builds a Unity Button on a layout node's object. It adds hover and focus handlers, and the
 * callback given to UseSprite runs the base image build and binds the button to that Image.
 * Built-in transitions are turned off, and Color is applied to the image only when one is bound.
 */
using System;
using Syvovan.UI.Layout;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static UnityEngine.UI.GridLayoutGroup;

namespace Syvovan.UI
{
    [Serializable]
    internal class ButtonNode : ImageNode
    {
        public ButtonNode(UILayoutConfig config, string name, LayoutProperty properties)
            : base(config, name, properties) { }


        protected override void BuildInternal(GameObject obj, UIState state, LayoutProperty prop)
        {
            Declare<UIHover>(obj, true);
            Declare<FocusHandler>(obj, true);
            var b = Get<Button>(obj);
            UseSprite(prop, "Sprite",
                (s) =>
                {
                    base.BuildInternal(obj, state, prop);
                    b.image = Get<Image>(obj);
                });
            // With no built-in transition, the button's look comes only from the layout's colour
            // and sprite properties.
            b.transition = Selectable.Transition.None;
            if (b.image)
                UseColor(prop, "Color", (c) => b.image.color = c);
        }
    }
}
