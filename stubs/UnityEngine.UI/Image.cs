// Stands in for UnityEngine.UI.Image: holds its sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;

        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        // Sizes the rect to the sprite's pixel size.
        public void SetNativeSize()
        {
            if (sprite)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
