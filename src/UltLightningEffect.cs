/*
 * Stretches and rotates a lightning sprite each frame so it spans from the casting object to
 * Target. Start hides the sprite by zeroing its x scale. Update then turns it toward Target and
 * sets its x scale to the distance divided by Width, so a distance of 6 with Width 2 gives scale
 * 3.
 */
using UnityEngine;
public class UltLightningEffect : EffectView
{
    public float Width;

    void Start()
    {
        transform.localScale = new Vector3(0, 1, 1);
    }

    void Rotate(Vector3 from, Vector3 to)
    {
        var direction = to - from;

        var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        // A left-pointing angle would draw the sprite upside down after rotation, so this sprite
        // and its direct children are flipped vertically.
        if (angle < -90 || angle > 90)
        {
            var sprite = GetComponent<SpriteRenderer>();
            if (sprite)
                sprite.flipY = true;
            foreach (Transform child in transform)
            {
                var childSprite = child.GetComponent<SpriteRenderer>();
                if(childSprite)
                    childSprite.flipY = true;
            }
        }

        var quaternion = Quaternion.AngleAxis(angle, Vector3.forward);
        // A 360-degree step reaches the target rotation at once.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, quaternion, 360);
    }
    protected void Update()
    {
        var from = transform.localPosition + Casted.transform.localPosition;
        if (!Target)
            return;
        Rotate(from, Target.transform.localPosition);
        var distance = Vector2.Distance(from, Target.transform.localPosition) / Width;
        transform.localScale = new Vector3(distance, 1, 1);
    }
}
