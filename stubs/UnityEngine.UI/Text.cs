// Stands in for UnityEngine.UI.Text: holds its string, font size and alignment; measures with the
// estimate of TextGenerator.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string value = "";

        public virtual string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public int fontSize = 14;

        public TextAnchor alignment = TextAnchor.UpperLeft;

        readonly TextGenerator layoutGenerator = new TextGenerator();

        public TextGenerator cachedTextGeneratorForLayout => layoutGenerator;

        public float preferredWidth => layoutGenerator.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero));

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            // Only the size fields and extents are set, with scale fixed at 1; Unity's Text also
            // passes its font, style, line spacing and canvas scale.
            return new TextGenerationSettings
            {
                fontSize = fontSize,
                scaleFactor = 1f,
                resizeTextForBestFit = false,
                resizeTextMinSize = fontSize,
                resizeTextMaxSize = fontSize,
                generationExtents = extents,
            };
        }
    }
}
