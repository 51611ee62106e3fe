using System;
using Syvovan.UI.Layout;
using UnityEngine;

namespace Syvovan.UI
{
    /// <summary>
    /// Builds the look of an object (or of its child called Name) for a UI state from layout
    /// properties and the colours and sprites of a UILayoutConfig.
    /// </summary>
    [Serializable]
    public abstract class LayoutNode
    {
        public UILayoutConfig Config;
        public string Name;
        public LayoutProperty Properties;

        protected LayoutNode(UILayoutConfig config, string name, LayoutProperty properties)
        {
            Config = config;
            Name = name;
            Properties = properties;
        }

        public void BuildProperty(GameObject obj, UIState state)
        {
            var target = obj;
            if (!string.IsNullOrEmpty(Name))
                target = obj.transform.Find(Name).gameObject;
            BuildInternal(target, state, (Properties ?? new LayoutProperty()).ForState(state));
        }

        protected abstract void BuildInternal(GameObject obj, UIState state, LayoutProperty prop);
    }
}
