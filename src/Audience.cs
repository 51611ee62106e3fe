/*
 * Places one crowd member with a small random offset and depth, and gives it a random animation
 * variant and a random hair sprite. Each frame it then sends the shader the UV rects, offset and
 * angle needed to draw that hair over the current body frame. Start sets the hair texture size
 * that LateUpdate divides by, so hair offsets end up in hair-texture UV units.
 */
using UnityEngine;

public class Audience : MonoBehaviour
{
    public HairConfig Hair;
    public HairPosConfig Config;

    /// <summary>
    /// The default of 64 is replaced in Start by the chosen hair texture's size before any
    /// LateUpdate runs.
    /// </summary>
    float HairWidth = 64;
    float HairHeight = 64;

    private void Start() {
        var pos = transform.localPosition;
        // The offset is at most 2 units either way and is then rounded to whole units, e.g. x 10.0
        // plus 1.7 becomes 12.
        pos.x += Random.Range(-2f, 2f);
        pos.y += Random.Range(-2f, 2f);

        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);
        
        transform.localPosition = pos;

        // Lower y gives a higher sorting order, so figures nearer the bottom draw in front.
        GetComponent<SpriteRenderer>().sortingOrder = (int)(-pos.y);

        var animator = GetComponent<Animator>();
        // The integer overload excludes the maximum, so Type is 0 to 5.
        animator.SetInteger("Type", Random.Range(0, 6));

        var sprite = Hair.Hairs.RandomSelect();
        var material = GetComponent<SpriteRenderer>().material;
        var hairRect = sprite.rect;
        var hairWidth = sprite.texture.width;
        var hairHeight = sprite.texture.height;

        HairWidth = hairWidth;
        HairHeight = hairHeight;

        material.SetTexture("_HairTexture", sprite.texture);
        // The UV rect is normalised by texture size, e.g. xMin 32 on a 128-wide texture gives
        // 0.25.
        material.SetVector("_HairRect", new Vector4(hairRect.xMin / hairWidth, hairRect.yMin / hairHeight, hairRect.xMax / hairWidth, hairRect.yMax / hairHeight));
    }

    private void LateUpdate() {
        var render = GetComponent<SpriteRenderer>();
        var spriteRect = render.sprite.rect;
        var spriteWidth = render.sprite.texture.width;
        var spriteHeight = render.sprite.texture.height;
        var material = render.material;

        var pos = Config.GetPosition(render.sprite).Offset;
        var rot = Config.GetPosition(render.sprite).Rotation;
        // A 90-degree hair slot gets a further fixed shift of 7 right and 16 up before conversion.
        if(rot == 90) { 
            pos.y += 16;
            pos.x += 7;
        }

        // Converts the pixel offset to UV, e.g. 16 on a 64-wide hair texture is 0.25. It is sent
        // negated, and the angle is sent negated and in radians.
        var offset = new Vector2(pos.x / HairWidth, pos.y / HairHeight);

        material.SetVector("_SpriteRect", new Vector4(spriteRect.xMin / spriteWidth, spriteRect.yMin / spriteHeight, spriteRect.xMax / spriteWidth, spriteRect.yMax / spriteHeight));
        material.SetFloat("_HairOffX", -offset.x);
        material.SetFloat("_HairOffY", -offset.y); 
        material.SetFloat("_HairRotation", Mathf.Deg2Rad * -rot);
    }
}
