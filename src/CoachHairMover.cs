/*
 * Draws a chosen hair sprite over the coach sprite through shader parameters. SetHair passes the
 * hair's normalised rect within its texture. Each frame, LateUpdate passes the coach frame's rect
 * and a per-frame offset and rotation looked up from HairPosConfig. Team -1 takes its hair from
 * the player's TodayData; any other value takes it from that team.
 */
using UnityEngine;

public class CoachHairMover : MonoBehaviour
{
    public HairConfig Hair;
    public HairPosConfig Config;
    public int Team;

    // Start is called before the first frame update
    void Start()
    {
        if (Team == -1)
        {
            SetHair(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).CoachHair);
        }
        else
        {
            SetHair(Store.Global.Get<TeamInfo>(Team).Hair);
        }
    }

    /// <summary>
    /// Hair texture size, used to turn pixel offsets into texture fractions; 64 until SetHair runs.
    /// </summary>
    float HairWidth = 64;
    float HairHeight = 64;

    public void SetHair(int hairIndex)
    {
        Sprite hair = Hair.Hairs[hairIndex];
        Material mat = GetComponent<SpriteRenderer>().material;
        var rect = hair.rect;
        var width = hair.texture.width;
        var height = hair.texture.height;

        HairWidth = width;
        HairHeight = height;

        mat.SetTexture("_HairTexture", hair.texture);
        mat.SetVector("_HairRect", new Vector4(rect.xMin / width, rect.yMin / height, rect.xMax / width, rect.yMax / height));
    }

    private void LateUpdate()
    {
        var coachSprite = GetComponent<SpriteRenderer>();

        var coachRect = coachSprite.sprite.rect;
        var width = coachSprite.sprite.texture.width;
        var height = coachSprite.sprite.texture.height;
        var mat = coachSprite.material;

        var offset = Config.GetPosition(coachSprite.sprite).Offset;
        var angle = Config.GetPosition(coachSprite.sprite).Rotation;
        if (angle == 90f)
        {
            offset.y += 16;
            offset.x += 7;
        }
        // Example: offset (32, 16) on a 64 by 64 hair texture gives (0.5, 0.25), which is sent
        // negated to the shader, as is the rotation in radians.
        var off = new Vector2(offset.x / HairWidth, offset.y / HairHeight);
        mat.SetVector("_SpriteRect", new Vector4(coachRect.xMin / width, coachRect.yMin / height, coachRect.xMax / width, coachRect.yMax / height));

        mat.SetFloat("_HairOffX", -off.x);
        mat.SetFloat("_HairOffY", -off.y);
        mat.SetFloat("_HairRotation", -angle * Mathf.Deg2Rad);
    }
}
