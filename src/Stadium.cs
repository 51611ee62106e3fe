/*
 * Adds flocks of birds to a cloud background. After the base generator starts, an endless loop
 * waits a random time, spawns a flock around a start point, and moves each bird diagonally until
 * it passes a set height, then removes it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Stadium : CloudGenerator
{
    public GameObject BirdPrefab;
    public RangeInfo BirdGen, BirdSpeed, BirdStartX, BirdStartX2, BirdGroup;
    public float BirdStartY, BirdEndY;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(BirdRoutine());
    }

    IEnumerator BirdRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(BirdGen.RandomFloat());
            var birds = CreateBirds();
            // One speed is drawn per flock, so the whole flock moves together.
            float speed = BirdSpeed.RandomFloat();

            foreach (GameObject bird in birds)
            {
                StartCoroutine(BirdMove(bird.transform, speed));
            }
        }
    }

    List<GameObject> CreateBirds()
    {
        List<GameObject> result = new List<GameObject>();
        int count = BirdGroup.RandomInt();

        // The flock centre picks one of the two x ranges with equal odds; y is always BirdStartY.
        Vector2 center = new Vector2(Random.Range(0, 2) == 0 ? BirdStartX.RandomInt() : BirdStartX2.RandomInt(), BirdStartY);
        
        for (int i = 0; i < count; i++)
        {
            GameObject bird = Instantiate(BirdPrefab);
            bird.transform.SetParent(transform, false);

            Vector2 offset = new Vector2(Random.Range(-20f, 20f), Random.Range(-20f, 20f));

            // Each bird's offset, within 20 units on each axis, is drawn again until it is more
            // than 10 units from every bird already placed.
            while (result.Any(b => Vector2.Distance(b.transform.localPosition, center + offset) <= 10f))
                offset = new Vector2(Random.Range(-20f, 20f), Random.Range(-20f, 20f));

            bird.transform.localPosition = center + offset;
            result.Add(bird);
        }

        return result;
    }

    IEnumerator BirdMove(Transform bird, float speed)
    {
        // The normalised diagonal gives about 0.707 per axis, so a speed of 100 moves about 70.7
        // units up and right each second.
        Vector2 dir = new Vector2(1, 1);
        dir.Normalize();

        // Birds are destroyed once their local y reaches BirdEndY; a start at or above it removes
        // the bird on the first check.
        while (bird.transform.localPosition.y < BirdEndY)
        {
            bird.Translate(speed * dir.x * Time.deltaTime, speed * dir.y * Time.deltaTime, 0);
            yield return null;
        }

        Destroy(bird.gameObject);
    }
}
