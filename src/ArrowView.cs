/*
 * Drives a projectile's sprite from game events keyed by the entity's name. A spawn event places
 * it and records Start, an arrow event records End, and each move event starts a coroutine that
 * slides it to the next cell over one frame time while turning it toward its travel. Subclasses
 * read Start and End to shape the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArrowView : EntityView
{
    public bool IsRotate;
    public SfxInfo Audio;
    
    protected Vector2Int Start;
    protected Vector2Int End;
    
    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view,e);
        view.Subscribe<SpawnEvent>(e.Name, OnSpawn);
        view.Subscribe<MoveEvent>(e.Name, OnMove);
        view.Subscribe<FlagEvent>(e.Name, OnFlag);
        view.Subscribe<ArrowEvent>(e.Name, OnArrow);
        
        // The sound starts as soon as the view is initialised, on this object's AudioSource.
        StartCoroutine(Audio.Play(GetComponent<AudioSource>()));
    }

    void OnArrow(ArrowEvent context)
    {
        End = context.To;
    }

    void OnFlag(FlagEvent context)
    {
        var animator = GetComponent<Animator>();
        if (animator == null)
        {
            return;
        }
        animator.SetBool(context.Flag,context.Value);
    }

    void OnSpawn(SpawnEvent e)
    {
        transform.localPosition = new Vector3(e.Position.x, e.Position.y, 0);
        Start = e.Position;
    }

    void Rotate(Vector3 from, Vector3 to)
    {
        if (!IsRotate)
        {
            return;
        }
        
        Vector3 dir = to - from;
        float angleZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Angles past ±90° mean the projectile points left. For example, dir (-1, 0) gives 180°,
        // so the sprites are flipped vertically to stay upright once rotated.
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
        // A 360° step is larger than any angle between two rotations, so this turns straight to
        // the target angle.
        transform.rotation=Quaternion.RotateTowards( transform.rotation , angle , 360 );
    }
    void OnMove(MoveEvent e)
    {
        StartCoroutine(MoveRoutine(new Vector3(e.Next.x, e.Next.y, 0)));
    }

    IEnumerator MoveRoutine(Vector3 to)
    {
        float sec = View.FrameSec;
        Vector3 from = transform.localPosition;
        float t = 0;
        
        while (t < sec)
        {
            Rotate(from,to);
            // t is clamped to sec, so the last pass lerps with factor 1 and lands exactly on the
            // target. When FrameSec is zero or less, the loop never runs and the position stays
            // put.
            t = Mathf.Min(t + Time.deltaTime, sec);
            Vector3 pos = Vector3.Lerp(from, to, t / sec);
            transform.localPosition = pos;
            yield return null;
        }
    }
}
