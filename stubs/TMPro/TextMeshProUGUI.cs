// Stands in for TMPro.TextMeshProUGUI: a UI text that holds its string.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}
