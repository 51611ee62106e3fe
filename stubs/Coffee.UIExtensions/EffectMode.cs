// Stands in for Coffee.UIExtensions.EffectMode: the colour effect of a UIEffect (the modes src uses).
namespace Coffee.UIExtensions
{
    public enum EffectMode
    {
        None,
        Grayscale
    }
}
