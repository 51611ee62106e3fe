/*
 * Shows an athlete's name, attack and defence in three text fields, and keeps the athlete so
 * GetInfo can return it later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AthleteStatSlot : MonoBehaviour
{
    public Text Name;
    public Text Attack;
    public Text Defence;

    [NonSerialized] private Athlete Athlete;

    public Athlete GetInfo()
    {
        return Athlete;
    }

    public virtual void Init(Athlete athlete)
    {
        Athlete = athlete;
        Name.text = athlete.Name;
        Attack.text = athlete.Attack.ToString();
        Defence.text = athlete.Defence.ToString();
    }
}
