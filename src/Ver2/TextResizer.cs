using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    /// <summary>
    /// Fits the width of this rect to its text plus Padding; run again after a language change.
    /// </summary>
    public class TextResizer : MonoBehaviour
    {
        public Text Text;
        public float Padding;

        void Start()
        {
            Resize();
        }

        public void Resize()
        {
            var rt = GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(Text.preferredWidth + Padding, rt.sizeDelta.y);
        }
    }
}
