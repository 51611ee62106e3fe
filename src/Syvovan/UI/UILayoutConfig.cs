using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvovan.UI
{
    /// <summary>
    /// The named colours and sprites of the UI, looked up by key (e.g. "White", "WarnRed",
    /// "ItemLevel2", "ScrimSelectBG").
    /// </summary>
    [CreateAssetMenu(fileName = "UILayoutConfig", menuName = "Config/UILayoutConfig")]
    public class UILayoutConfig : ScriptableObject
    {
        [Serializable]
        public class ColorEntry
        {
            public string Key;
            public Color Value;
        }

        [Serializable]
        public class SpriteEntry
        {
            public string Key;
            public Sprite Value;
        }

        public List<ColorEntry> Colors = new();
        public List<SpriteEntry> Sprites = new();

        /// <summary>
        /// Throws for a key the config does not hold.
        /// </summary>
        public Color GetColor(string key)
        {
            var entry = Colors.Find(c => c.Key == key);
            if (entry == null)
                throw new KeyNotFoundException($"UILayoutConfig colour {key}");
            return entry.Value;
        }

        public Sprite GetSprite(string key)
        {
            var entry = Sprites.Find(s => s.Key == key);
            if (entry == null)
                throw new KeyNotFoundException($"UILayoutConfig sprite {key}");
            return entry.Value;
        }

        /// <summary>
        /// A rate above one half is shown as a win, below as a loss, an even rate in white.
        /// </summary>
        public Color GetWinRateColor(float rate)
        {
            if (rate > 0.5f)
                return GetColor("RankWin");
            if (rate < 0.5f)
                return GetColor("WarnRed");
            return GetColor("White");
        }
    }
}
