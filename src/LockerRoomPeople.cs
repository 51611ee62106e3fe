/*
 * Moves a locker room character along waypoints at constant speed, keeping the walk animation and
 * facing in step. It can also snap the character to the end of its latest path. Move records the
 * final waypoint in Last before walking, so SetPos can stop any running walk and place the
 * character there at once.
 */
using System.Collections;
using System.Collections.Generic;
using Ver2;
using UnityEngine;

public class LockerRoomPeople : MonoBehaviour
{
    public float Speed;
    public bool IsInMove;
    public Vector2 Last;

    public bool IsChair;
    public bool IsCand;

    public GameObject NamePrefab;

    public void Init(string peopleName, bool isCoach)
    {
        // The name label is parented to the canvas tagged Canvas and handed this transform.
        var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        var name = Instantiate(NamePrefab);
        name.transform.SetParent(canvas, false);
        name.GetComponent<LockerRoomName>().Init(transform, peopleName, isCoach);
    }

    public void SetPos()
    {
        StopAllCoroutines();
        IsInMove = false;
        GetComponent<Animator>().SetBool("Move", false);

        transform.position = Last;
        gameObject.SetActive(true);
        // Characters with CoachHairMover face unflipped and everyone else faces flipped. When both
        // IsChair and IsCand are set, IsCand is applied last, so Sit ends false.
        if (GetComponent<CoachHairMover>())
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
            if (IsChair)
            {
                GetComponent<Animator>().SetBool("Sit", true);
            }

            if (IsCand)
            {
                GetComponent<Animator>().SetBool("Sit", false);
            }
        }
    }

    public delegate void AfterMove();

    public IEnumerator Move(List<Vector2Int> pos, AfterMove callback = null)
    {
        // Move is not an iterator, so Last is set when Move is called, not when the returned walk
        // starts running.
        Last = pos[pos.Count - 1];
        return MoveTo(pos, callback);
    }

    public IEnumerator MoveTo(List<Vector2Int> pos, AfterMove callback = null)
    {
        GetComponent<Animator>().SetBool("Move", true);
        IsInMove = true;
        foreach (var p in pos)
        {
            yield return MoveTo(p);
        }

        GetComponent<Animator>().SetBool("Move", false);
        IsInMove = false;

        callback?.Invoke();
    }

    public IEnumerator MoveTo(Vector2Int pos)
    {
        var start = transform.position;
        var end = (Vector2) pos;
        var dist = Vector2.Distance(start, end);
        // Example: 3 units at Speed 2 takes 1.5 seconds. A zero distance skips the loop, and only
        // the final snap runs.
        var duration = dist / Speed;
        var t = 0f;

        // Purely vertical moves keep the current facing.
        if (end.x < start.x)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else if (end.x > start.x)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }

        while (t < duration)
        {
            // Clamping makes the last frame land at exactly ratio 1.
            t = Mathf.Min(t + Time.deltaTime, duration);
            var tr = t / duration;
            transform.position = Vector2.Lerp(start, end, tr);
            yield return null;
        }

        transform.position = end;
    }
}
