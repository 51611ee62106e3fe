/*
 * Rebuilds the ranking list for the League whose Info.Name equals name. It destroys the previous
 * rows, then adds one RankSlot row per result, best first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankTable : MonoBehaviour
{
    private List<GameObject> Ranks = new List<GameObject>();
    public GameObject RankSlotPrefab;

    public void Init(string name, LeagueLevel level)
    {
        Clear();
        // Sort then Reverse on a copy puts the result that compares greatest first without
        // reordering the league's own list.
        List<MatchResult> infos =
            new List<MatchResult>((Store.Global.QuerySingle<Competition>(l => l is League && (l as League).Info.Name == name) as League).MatchResults);
        infos.Sort();
        infos.Reverse();
        float height = RankSlotPrefab.GetComponent<RectTransform>().rect.height;

        // 순위는 2~3위가 같을 수 있기 때문에 혼동을 막는다.
        int rank = 1;

        // Rank jumps to the row position only when the previous result compares as exactly 1
        // against this one, so A > B = C > D gives 1, 2, 2, 4.
        for (int i = 0; i < infos.Count; i++)
        {
            // 이전 랭킹과 다르지만, 성적은 더 못한 경우
            if (i > 0 && infos[i-1].CompareTo(infos[i]) == 1)
                rank = i + 1;

            // Rows stack downward one slot height apart, the first one height below the top.
            GameObject slot = AddObject(RankSlotPrefab, - height * (i + 1));
            slot.GetComponent<RankSlot>().Init(rank, infos[i]);
            Ranks.Add(slot);
        }
    }

    private GameObject AddObject(GameObject prefab, float y)
    {
        // 컨텐츠 오브젝트를 프리팹으로부터 복제한다.
        GameObject content = Instantiate(prefab);
        RectTransform rect = content.GetComponent<RectTransform>();

        // 다른 팁 내용 부모 설정
        rect.SetParent(transform);
        rect.localScale = new Vector3(1, 1, 1);
        rect.anchoredPosition = new Vector2(0, y);

        // 좌우 위치 설정
        rect.offsetMin = new Vector2(0, rect.offsetMin.y);
        rect.offsetMax = new Vector2(0, rect.offsetMax.y);
        return content;
    }

    public void Clear()
    {
        foreach (var gameObj in Ranks)
            Destroy(gameObj);
        Ranks.Clear();
    }
}
