using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A member of the team walking about the gaming house: between rests it goes to a free vase and
/// waters it. The coach figure (IsCoach) takes the coach's hair and name.
/// </summary>
public class GamingHouseAthlete : MonoBehaviour
{
    public bool IsCoach;
    public float Speed;
    public float RestMin;
    public float RestMax;
    public GameObject NamePrefab;

    GamingHouse House;
    Athlete Athlete;
    Ver2.MemberName NameTag;

    public void Init(GamingHouse house, Athlete athlete)
    {
        House = house;
        Athlete = athlete;
        UpdateInfo();
        StartCoroutine(LiveRoutine());
    }

    /// <summary>
    /// Rereads the look and the name, e.g. after the profile changed.
    /// </summary>
    public void UpdateInfo()
    {
        string name;
        if (IsCoach)
        {
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            GetComponent<CoachHairMover>().SetHair(today.CoachHair);
            name = today.CoachName;
        }
        else
        {
            GetComponent<HairMover>().Init(Athlete);
            // The athlete's name is a key of the name table (the coach's is plain), read as the locker room does.
            name = I18n.Info.Table.Get(Athlete.Name);
        }
        if (!NameTag)
        {
            var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
            NameTag = Instantiate(NamePrefab).GetComponent<Ver2.MemberName>();
            NameTag.transform.SetParent(canvas, false);
        }
        NameTag.Init(this, name);
    }

    void OnDestroy()
    {
        if (NameTag)
            Destroy(NameTag.gameObject);
    }

    IEnumerator LiveRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(RestMin, RestMax));
            var free = new List<HouseVase>();
            foreach (var place in House.Places)
            {
                if (place is HouseVase vase && !vase.IsUsing)
                    free.Add(vase);
            }
            if (free.Count == 0)
                continue;
            var target = free[Random.Range(0, free.Count)];
            target.IsUsing = true;
            yield return WalkTo(target.X);
            yield return target.Play(this);
            target.IsUsing = false;
        }
    }

    IEnumerator WalkTo(int x)
    {
        var animator = GetComponent<Animator>();
        GetComponent<SpriteRenderer>().flipX = x < transform.localPosition.x;
        animator.SetBool("Move", true);
        while (!Mathf.Approximately(transform.localPosition.x, x))
        {
            var p = transform.localPosition;
            transform.localPosition = new Vector3(Mathf.MoveTowards(p.x, x, Speed * Time.deltaTime), p.y, p.z);
            yield return null;
        }
        animator.SetBool("Move", false);
    }
}
