/*
 * Plays the watering animation for an athlete at this spot. The athlete is flipped to face the
 * spot, Watering runs for a random time between the two durations, then half a second passes
 * before the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HouseVase : HousePlace
{
    public bool IsUsing;
    public bool FromLeft;
    public int XOff;

    public float DurationMin;
    public float DurationMax;

    public override int X => base.X + XOff;

    public IEnumerator Play(GamingHouseAthlete athlete)
    {
        // flipX ends up true when the athlete comes from the right, that is, when FromLeft is
        // false.
        athlete.GetComponent<SpriteRenderer>().flipX = !FromLeft;
        athlete.GetComponent<Animator>().SetBool("Watering", true);
        yield return new WaitForSeconds(Random.Range(DurationMin, DurationMax));
        athlete.GetComponent<Animator>().SetBool("Watering", false);
        yield return new WaitForSeconds(0.5f);
    }
}
