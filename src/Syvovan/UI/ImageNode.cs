using System;
using Syvovan.UI.Layout;
using UnityEngine;
using UnityEngine.UI;

namespace Syvovan.UI
{
    /// <summary>
    /// A layout node for an Image: property "Sprite" sets its sprite, "Color" its colour.
    /// </summary>
    [Serializable]
    public class ImageNode : LayoutNode
    {
        public ImageNode(UILayoutConfig config, string name, LayoutProperty properties)
            : base(config, name, properties) { }

        protected override void BuildInternal(GameObject obj, UIState state, LayoutProperty prop)
        {
            var image = Declare<Image>(obj, true);
            UseSprite(prop, "Sprite", (s) => image.sprite = s);
            UseColor(prop, "Color", (c) => image.color = c);
        }

        /// <summary>
        /// The component of the object; when it has none, one is added if add is set.
        /// </summary>
        protected T Declare<T>(GameObject obj, bool add) where T : Component
        {
            var c = obj.GetComponent<T>();
            if (!c && add)
                c = obj.AddComponent<T>();
            return c;
        }

        protected T Get<T>(GameObject obj) where T : Component
        {
            return obj.GetComponent<T>();
        }

        /// <summary>
        /// Calls apply with the config sprite the property names; nothing when it is not set.
        /// </summary>
        protected void UseSprite(LayoutProperty prop, string key, Action<Sprite> apply)
        {
            var name = prop.Get(key);
            if (name != null)
                apply(Config.GetSprite(name));
        }

        protected void UseColor(LayoutProperty prop, string key, Action<Color> apply)
        {
            var name = prop.Get(key);
            if (name != null)
                apply(Config.GetColor(name));
        }
    }
}
