// Stands in for UnityEngine.UI.LayoutRebuilder. Layout is not computed here: preferred sizes are
// measured when read (Text.preferredWidth), so a rebuild has nothing to bring up to date.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
