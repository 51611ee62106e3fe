// Stands in for UnityEngine.UI.Scrollbar: holds the handle position, 0 to 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        float position;

        public float value
        {
            get { return position; }
            set { position = Mathf.Clamp01(value); }
        }
    }
}
