/*
 * Shows a dead champion's face with a respawn countdown that ticks once per second and then
 * destroys its own object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DeathIndicator : MonoBehaviour
{
    public Config Config;
    public Image Champion;
    public Text RespawnTime;

    public void Init(string champ, int sec)
    {
        Champion.sprite = Config.GetEntityViewInfo(champ).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        StartCoroutine(Routine(sec));
    }
    private IEnumerator Routine(int sec)
    {
        RespawnTime.text = sec.ToString();
        // Counts down from sec, e.g. 3 shows 3, 2, 1, 0 about a second apart; zero or less
        // destroys the object at once.
        while (sec > 0)
        {
            yield return new WaitForSeconds(1);
            RespawnTime.text = (--sec).ToString();
        }
        Destroy(gameObject);
    }
}
