/*
 * Navigation mode, either automatic or manual.
 */
namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto, 
        Manual 
    }
}
