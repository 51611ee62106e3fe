/*
 * Every Step seconds while running, copies this object's current sprite and flip into a new Prefab
 * instance at its position, but only when that sprite is one of the Run frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AfterImageGenerator : MonoBehaviour
{
    public GameObject Prefab;
    public float Step;
    public List<Sprite> Run;

    public void OnEnable()
    {
        StartCoroutine(this.Routine());
    }

    private IEnumerator Routine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Step);

            var sprite = this.GetComponent<SpriteRenderer>().sprite;
            if (Run.Contains(sprite))
            {
                var afterImg = GameObject.Instantiate(Prefab);
                // Parented to this object's parent rather than to it, so the copy stays where it
                // spawned instead of moving along.
                afterImg.transform.SetParent(this.transform.parent, false);
                afterImg.transform.position = this.transform.position;
                afterImg.GetComponent<SpriteRenderer>().flipX = this.GetComponent<SpriteRenderer>().flipX;
                afterImg.GetComponent<SpriteRenderer>().sprite = this.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }
}
