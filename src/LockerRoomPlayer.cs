/*
 * Plays floating feedback icons over a locker room player. The attack, defence and condition icons
 * fade in while rising, stay briefly, then hide and return to their saved position. The condition
 * icon shows an up, normal or down sprite based on the sign of the change. For up and normal it
 * also publishes an interview event counting one positive or one negative result.
 */
using System;
using System.Collections;
using static EasingFunction;
using UnityEngine;

public class LockerRoomPlayer : MonoBehaviour
{
    public int ID;
    public GameObject Condition;
    public GameObject Attack;
    public GameObject Defence;

    public Sprite Up;
    public Sprite Normal;
    public Sprite Down;

    public IEnumerator TriggerIcon(GameObject icon, float speed)
    {
        icon.SetActive(true);
        var origin = icon.transform.localPosition;
        // Seated players' icons are raised 5 units more; the icon returns to its original
        // position once hidden.
        if (GetComponent<Animator>().GetBool("Sit"))
        {
            var pos = icon.transform.localPosition;
            icon.transform.localPosition = new Vector3(pos.x, pos.y + 5f, 0f);
        }

        // The rise adds another 5 units above the starting point, whether the player is seated or
        // not.
        var from = icon.transform.localPosition;
        var to = new Vector3(from.x, from.y + 5f, 0f);
        icon.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // speed divides the timings: at speed 2 the fade takes 0.2 seconds and the hold 0.3.
        yield return UIAnimations.Ease(0, 1, Ease.EaseOutExpo, 0.4f / speed, ratio =>
        {
            icon.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, ratio);
            var pos = Vector3.Lerp(from, to, ratio);
            icon.transform.localPosition = pos;
        });

        yield return new WaitForSeconds(0.4f / speed + 0.1f);
        icon.transform.localPosition = origin;
        icon.SetActive(false);
    }

    public IEnumerator TriggerAttack(float speed)
    {
        yield return TriggerIcon(Attack, speed);
    }

    public IEnumerator TriggerDefence(float speed)
    {
        yield return TriggerIcon(Defence, speed);
    }

    public IEnumerator TriggerCondition(int delta, float speed)
    {
        Condition.SetActive(true);
        if (delta > 0)
        {
            Condition.GetComponent<SpriteRenderer>().sprite = Up;
            EventHandler.Publish(new InterviewEvent { PositiveCount = 1, NegativeCount = 0 });
        }
        else if (delta == 0)
        {
            Condition.GetComponent<SpriteRenderer>().sprite = Normal;
            // A zero change counts as one negative interview result.
            EventHandler.Publish(new InterviewEvent { PositiveCount = 0, NegativeCount = 1 });
        }
        else
        {
            // Negative changes show the down sprite without publishing any event.
            Condition.GetComponent<SpriteRenderer>().sprite = Down;
        }

        yield return TriggerIcon(Condition, speed);
    }
}
