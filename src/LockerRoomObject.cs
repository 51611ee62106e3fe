/*
 * When the object starts, its sprite renderer gets one randomly chosen sprite from the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class LockerRoomObject : MonoBehaviour
{
    public List<Sprite> Sprites;

    private void Start()
    {
        GetComponent<SpriteRenderer>().sprite = Sprites.RandomSelect(default(UnityRandom));
    }
}
