using UnityEngine;

/// <summary>
/// Marks an effect attached to a champion view that stays when the view is disabled (other
/// attached effects are destroyed then).
/// </summary>
public class PermaView : MonoBehaviour
{
}
