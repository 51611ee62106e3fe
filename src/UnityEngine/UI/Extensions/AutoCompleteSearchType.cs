/*
 * Autocomplete search method: sort an array, or query it with Linq.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq
    }
}
