// Stands in for Coffee.UIExtensions.UIEffect: holds the effect mode and its strength (0 to 1);
// nothing is drawn.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIEffect : MonoBehaviour
    {
        public EffectMode effectMode = EffectMode.None;

        float factor = 1f;

        public float effectFactor
        {
            get { return factor; }
            set { factor = Mathf.Clamp01(value); }
        }
    }
}
