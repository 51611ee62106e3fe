// Stands in for UnityEngine.UI.Slider: a value kept between minValue and maxValue; a change is told
// to onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}
