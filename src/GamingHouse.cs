using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gaming house behind the home screen (one prefab per house level): the coach and one
/// figure per athlete of the team live in it. MoveToStadium fades the screen out before the
/// match scene.
/// </summary>
public class GamingHouse : MonoBehaviour
{
    public Image Fade;
    public GamingHouseAthlete Coach;
    public GameObject AthletePrefab;
    public List<HousePlace> Places;
    public float FadeTime = 1f;

    void Start()
    {
        Coach.Init(this, null);
        foreach (var athlete in Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Athletes)
        {
            var figure = Instantiate(AthletePrefab);
            figure.transform.SetParent(transform, false);
            figure.GetComponent<GamingHouseAthlete>().Init(this, athlete);
        }
    }

    public void MoveToStadium(System.Action after)
    {
        StartCoroutine(MoveRoutine(after));
    }

    IEnumerator MoveRoutine(System.Action after)
    {
        Fade.gameObject.SetActive(true);
        yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.Linear, FadeTime, a =>
        {
            Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, a);
        });
        after();
    }
}
