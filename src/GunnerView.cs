/*
 * Every late update places this object at the offset registered for the target's current sprite,
 * mirrored when the target is flipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunnerView : MonoBehaviour
{
    public SpriteRenderer Target;

    public List<GunnerFrame> Frames;
    public bool FitOrder;

    public void LateUpdate()
    {
        // An unlisted sprite gives a zero offset.
        var front = Frames.Find(f => f.Down == Target.sprite)?.Offset ?? Vector2Int.zero;
        if (Target.flipX)
            front.x *= -1;


        transform.localPosition = new Vector3(front.x, front.y);
        // When enabled, this draws one step above the target.
        if (FitOrder)
            GetComponent<SpriteRenderer>().sortingOrder = Target.sortingOrder + 1;
    }
}
