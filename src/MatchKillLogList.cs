using System.Collections;
using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;

/// <summary>
/// The kill feed of the match screen: one line per KillLogEvent of the GameView, newest on top,
/// each shown for Duration seconds and at most MaxCount at once.
/// </summary>
public class MatchKillLogList : MonoBehaviour
{
    public GameObject LogPrefab;
    public UILayoutConfig Layout;
    public int MaxCount = 5;
    public float Duration = 4;

    readonly List<GameObject> Logs = new();

    public void Init(GameView view)
    {
        view.Subscribe<KillLogEvent>(OnKillLog);
    }

    public void Clear()
    {
        StopAllCoroutines();
        foreach (var log in Logs)
            Destroy(log);
        Logs.Clear();
    }

    void OnKillLog(KillLogEvent e)
    {
        var log = Instantiate(LogPrefab);
        log.transform.SetParent(transform, false);
        var label = log.GetComponentInChildren<I18nLabel>();
        var param = new Dictionary<string, string>
        {
            { "killed", e.KilledName },
            { "killed_champ", $"champion.{e.KilledChamp.ToEnLower()}" },
        };
        // A death without an enemy champion to credit has a line of its own.
        if (e.KillerChamp == null)
        {
            label.text = "match.death_log";
        }
        else
        {
            label.text = "match.kill_log";
            param.Add("killer", e.KillerName);
            param.Add("killer_champ", $"champion.{e.KillerChamp.ToEnLower()}");
        }
        label.SetBuildParam(param);
        label.color = Layout.GetColor(e.KillerTeam == TeamType.Blue ? "BlueTeamLight" : "RedTeamLight");
        Logs.Insert(0, log);
        while (Logs.Count > MaxCount)
            Remove(Logs[Logs.Count - 1]);
        Place();
        StartCoroutine(Expire(log));
    }

    IEnumerator Expire(GameObject log)
    {
        yield return new WaitForSeconds(Duration);
        if (Logs.Contains(log))
        {
            Remove(log);
            Place();
        }
    }

    void Remove(GameObject log)
    {
        Logs.Remove(log);
        Destroy(log);
    }

    void Place()
    {
        float y = 0;
        foreach (var log in Logs)
        {
            var rt = log.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(0, -y);
            y += rt.rect.height;
        }
    }
}
