using UnityEngine;

/// <summary>
/// An athlete figure drawn by a SpriteRenderer with the look shader of Ver2.MemberLook; every frame
/// the hair follows the current animation frame by the offsets and rotation of the HairPosConfig.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class HairMover : Ver2.MemberLook
{
    protected override Sprite BaseSprite => GetComponent<SpriteRenderer>().sprite;
    protected override Material BaseMaterial { get => GetComponent<SpriteRenderer>().material; set => GetComponent<SpriteRenderer>().material = value; }

    void LateUpdate()
    {
        if (!HasLook)
            return;
        var render = GetComponent<SpriteRenderer>();
        var spriteRect = render.sprite.rect;
        var spriteWidth = render.sprite.texture.width;
        var spriteHeight = render.sprite.texture.height;
        var material = render.material;
        var hair = Hair.Hairs[Look.Hair].texture;

        var pos = Config.GetPosition(render.sprite);
        var offset = pos.Offset;
        // Poses rotated by 90 get an extra 7 by 16 pixel shift, as for the coach and the audience.
        if (pos.Rotation == 90f)
        {
            offset.y += 16;
            offset.x += 7;
        }
        var off = new Vector2((float)offset.x / hair.width, (float)offset.y / hair.height);

        material.SetVector("_SpriteRect", new Vector4(spriteRect.xMin / spriteWidth, spriteRect.yMin / spriteHeight, spriteRect.xMax / spriteWidth, spriteRect.yMax / spriteHeight));
        material.SetFloat("_HairOffX", -off.x);
        material.SetFloat("_HairOffY", -off.y);
        material.SetFloat("_HairRotation", -pos.Rotation * Mathf.Deg2Rad);
    }
}
