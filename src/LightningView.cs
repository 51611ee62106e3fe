/*
 * Draws a lightning sprite from its spawn point to a target champion. Every frame it turns the
 * sprite toward the target and scales it to span the gap.
 */
using UnityEngine;

public class LightningView : EntityView
{
    Transform Target;
    public float Width;
    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view,e);
        var lightning = e as LightningSpawnData;
        view.Subscribe<SpawnEvent>(e.Name, OnSpawn);
        var obj = view.GetChampionView(lightning.Target);
        // With no champion view for the target, Target stays null and Update only re-sorts the
        // sprite.
        if (!obj)
        {
            return;
        }
        Target = obj.transform;

    }

    protected override void Update()
    {
        base.Update();
        if (!Target)
        {
            return;
        }
        Rotate(transform.position,Target.position);
        // Width is the sprite's length at scale 1. For example, a distance of 6 with Width 2 gives
        // scale 3 on every axis.
        var length = Vector2.Distance(transform.position,Target.position) / Width;
        transform.localScale = new Vector3(length,length,length);
    }

    void OnSpawn(SpawnEvent e)
    {
        transform.localPosition = new Vector3(e.Position.x, e.Position.y, 0);
        
    }
    

    void Rotate(Vector3 from, Vector3 to)
    {
        Vector3 dir = to - from;
        float angleZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Left-pointing angles flip the sprites vertically so they stay upright after rotation.
        if (angleZ < -90f || angleZ > 90f)
        {
            var renderer = GetComponent<SpriteRenderer>();
            if (renderer)
            {
                renderer.flipY = true;
            }

            foreach (Transform t in transform)
            {
                var renderer2 = t.GetComponent<SpriteRenderer>();
                if (renderer2)
                {
                    renderer2.flipY = true;
                }
            }
        }
        Quaternion angle = Quaternion.AngleAxis(angleZ , Vector3.forward);
        // A 360° step covers any angle, so the rotation is set straight to the target.
        transform.rotation=Quaternion.RotateTowards( transform.rotation , angle , 360 );
    }
}
