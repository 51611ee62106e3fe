/*
 * Moves another player's coach toward the position in that player's Waiting entry, matched by
 * Index, and copies its moving flag to the animator.
 */
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class WaitingCoachOther : MonoBehaviour
{
    public int Index;
    public float Speed;

    void Update()
    {
        Waiting w = MultiLeagueHandler.Instance.Waitings.Find(x => x.PlayerIndex == Index);
        if (w == null)
        {
            return;
        }

        Vector2 now = transform.localPosition;
        Vector2 target = w.Pos;
        float maxLength = Speed * Time.deltaTime;
        float distance = Vector2.Distance(now, target);

        GetComponent<Animator>().SetBool("Move", w.IsMoving);
        // Equal x values leave the facing unchanged.
        if (now.x < target.x)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        if (now.x > target.x)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }

        // The lerp factor is the smallest of 1, Speed times deltaTime and the distance; e.g.
        // distance 0.5 with a step of 2 gives t 0.5, so the coach moves halfway.
        Vector2 next = Vector2.Lerp(now, target, Mathf.Min(1, maxLength, distance));
        transform.localPosition = next;
    }
}
