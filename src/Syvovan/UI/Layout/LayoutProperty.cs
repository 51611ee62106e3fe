using System;
using System.Collections.Generic;

namespace Syvovan.UI.Layout
{
    /// <summary>
    /// The property bag of a layout node: each entry names a config key (a colour or sprite of the
    /// UILayoutConfig) for a property such as "Sprite" or "Color", in one UI state.
    /// </summary>
    [Serializable]
    public class LayoutProperty
    {
        [Serializable]
        public class Entry
        {
            public string Key;
            public UIState State = UIState.Normal;
            public string Value;
        }

        public List<Entry> Entries = new();

        /// <summary>
        /// The config key of the property, or null when the layout does not set it.
        /// </summary>
        public string Get(string key)
        {
            return Entries.Find(e => e.Key == key)?.Value;
        }

        /// <summary>
        /// The properties in force in a state: the state's own entries, and the Normal ones for the
        /// keys the state does not set.
        /// </summary>
        public LayoutProperty ForState(UIState state)
        {
            var result = new LayoutProperty();
            foreach (var e in Entries)
                if (e.State == state)
                    result.Entries.Add(e);
            foreach (var e in Entries)
                if (e.State == UIState.Normal && result.Get(e.Key) == null)
                    result.Entries.Add(e);
            return result;
        }
    }
}
