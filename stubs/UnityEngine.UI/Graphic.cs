// Stands in for UnityEngine.UI.Graphic: the base of the drawn UI components. Drawing is inert;
// the colour and material are held for the code that reads them back.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material defaultMaterial;

        public Color color = Color.white;

        Material assigned;

        // Without an assigned material the graphic draws with the shared default one.
        public Material material
        {
            get
            {
                if (assigned)
                {
                    return assigned;
                }
                if (!defaultMaterial)
                {
                    defaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return defaultMaterial;
            }
            set { assigned = value; }
        }

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }
}
