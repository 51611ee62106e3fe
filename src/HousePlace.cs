using UnityEngine;

/// <summary>
/// A spot in the gaming house that athletes walk to; X is where they stand.
/// </summary>
public class HousePlace : MonoBehaviour
{
    public virtual int X => Mathf.RoundToInt(transform.localPosition.x);
}
