/*
 * Moves an effect toward its Target at Speed units per second, facing the way it travels. On
 * arrival it resets its orientation, fires the "End" animation trigger and sticks to the target
 * every frame. It destroys itself if the target disappears during the chase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnakeView : EffectView
{
    public float Speed;
    void Start()
    {
        StartCoroutine(Routine());
    }

    void Rotate(Vector3 from, Vector3 to)
    {
        Vector3 dir = to - from;
        float angleZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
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
        transform.rotation=Quaternion.RotateTowards( transform.rotation , angle , 360 );
    }
    IEnumerator Routine()
    {
        while (true)
        {
            // Waits one frame before each step, so the first move happens the frame after Start.
            yield return null;
            
            // A missing or destroyed Target ends the chase, and the object is destroyed after the
            // loop.
            if (!Target)
            {
                break;
            }

            var pos = Target.transform.position;
            
            Rotate(this.transform.position,pos);
            var move = Speed * Time.deltaTime;
            // The distance is measured in x and y only. For example, Speed 10 at 0.02 s per frame
            // gives a 0.2 step, so any remaining distance of 0.2 or less snaps onto the target
            // instead of overshooting.
            if (Vector2.Distance(pos, this.transform.position) <= move)
            {
                this.transform.position = pos;
                break;
            }

            var dir = pos - this.transform.position;
            dir.Normalize();
            dir *= move;
            this.transform.position += dir;
        }

        if (!Target)
        {
            Destroy(this.gameObject);
            yield break;
        }

        // Flip and rotation are reset so the end animation plays unrotated.
        this.GetComponent<SpriteRenderer>().flipY = false;
        this.transform.rotation = Quaternion.Euler(0,0,0);
        this.GetComponent<Animator>().SetTrigger("End");
        // Keeps following the target for as long as this object exists.
        while (true)
        {
            this.transform.position = Target.transform.position;
            yield return null;
        }
    }
}
