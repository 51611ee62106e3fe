/*
 * Start launches one endless spawn coroutine, and each cloud gets its own move coroutine, so many
 * clouds drift at once, each at a speed drawn once when it spawns. Each move coroutine destroys
 * its own cloud when the cloud reaches CloudEndX.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns clouds at CloudStartX at random heights and intervals and drifts them left until
/// CloudEndX.
/// </summary>
public class CloudGenerator : MonoBehaviour
{
    public GameObject CloudPrefab;
    public List<Sprite> CloudImages;
    public RangeInfo CloudSpeed, CloudY, CloudGen;
    public float CloudStartX, CloudEndX;

    protected virtual void Start()
    {
        StartCoroutine(CloudRoutine());
    }

    IEnumerator CloudRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(CloudGen.RandomFloat());
            GameObject cloud = Instantiate(CloudPrefab);
            cloud.GetComponent<SpriteRenderer>().sprite = CloudImages.RandomSelect(new UnityRandom());
            // With worldPositionStays false, the next line's localPosition is measured from this
            // generator.
            cloud.transform.SetParent(this.transform, false);
            cloud.transform.localPosition = new Vector2(CloudStartX, CloudY.RandomInt());
            StartCoroutine(CloudMove(cloud.transform, CloudSpeed.RandomFloat()));
        }
    }

    IEnumerator CloudMove(Transform cloud, float speed)
    {
        // If CloudStartX is not above CloudEndX, the loop never runs and the cloud is destroyed as
        // soon as it spawns.
        while (cloud.localPosition.x > CloudEndX)
        {
            cloud.Translate(-speed * Time.deltaTime, 0, 0);
            yield return null;
        }

        Destroy(cloud.gameObject);
    }
}
