/*
 * Stretches a chain from an offset point on the Caster toward Casted over Duration seconds, then
 * destroys itself. Each Update places the effect at the caster's offset point, rotates it toward
 * the target, and sets the Chain renderer width to the elapsed fraction of the distance. When an
 * End piece is set, it is moved to the tip of the chain.
 */
using UnityEngine;

public class ChainEffect : EffectView
{
    private float Progress;
    public SpriteRenderer Chain;
    public GameObject End;
    public Vector2 Offset;

    private void Rotate(Vector3 from, Vector3 to)
    {
        var difference = to - from;
        var rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        // Angles beyond ±90 degrees point leftward, so flipY is set on this object and its direct
        // children to keep the sprites upright once rotated; nothing here clears it again.
        if (rotationZ < -90 || rotationZ > 90)
        {
            var sr = this.GetComponent<SpriteRenderer>();
            if (sr)
            {
                sr.flipY = true;
            }

            foreach (Transform n in this.transform)
            {
                var sr2 = n.GetComponent<SpriteRenderer>();
                if (sr2)
                {
                    sr2.flipY = true;
                }
            }
        }

        var rotation = Quaternion.AngleAxis(rotationZ, Vector3.forward);
        // A 360-degree step always reaches the target, so this snaps straight to the new rotation.
        this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, rotation, 360f);
    }

    private void Update()
    {
        this.Progress += Time.deltaTime;
        var ratio = this.Progress / this.Duration;
        if (ratio >= 1.0)
        {
            Destroy(gameObject);
            return;
        }

        var pos = this.Caster.transform.position;
        pos.y += this.Offset.y;
        // Offset x mirrors with the caster's facing: a flipped sprite moves the point left instead
        // of right.
        if (this.Caster.GetComponent<SpriteRenderer>().flipX)
        {
            pos.x -= this.Offset.x;
        }
        else
        {
            pos.x += this.Offset.x;
        }

        this.gameObject.transform.position = pos;
        this.Rotate(pos, this.Casted.transform.position);

        // Example: a distance of 200 at ratio 0.5 gives a length of 100.
        var length = Vector2.Distance(pos, this.Casted.transform.position) * ratio;
        if (this.End)
        {
            // End reserves 20 units: a length of 100 gives a chain of 80 with End at 93, and below
            // 20 the chain width stays 0.
            var coreLength = Mathf.Max(0, length - 20);
            this.Chain.size = new Vector2(coreLength, this.Chain.size.y);
            this.End.transform.localPosition = new Vector2(coreLength + 13, 0);
        }
        else
        {
            this.Chain.size = new Vector2(length, this.Chain.size.y);
        }
    }
}
