// Stands in for UnityEngine.TextGenerationSettings: the size and bounds a text is measured with.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        // The box the text wraps in; a width of 0 or less means no wrapping.
        public Vector2 generationExtents;
    }
}
