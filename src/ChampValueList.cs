/*
 * Keeps per-champion win and loss counts from played matches. It shows the current patch's
 * champions in a grid, sorted from high to low by a network's tier value, and each slot shows that
 * value and the champion's win rate. StartRoutine refreshes the grid every three seconds for as
 * long as the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using Banpick;
using Banpick.ML;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

public class ChampValueList : MonoBehaviour
{
    public GameConfig Config;
    public GameObject Prefab;

    public void StartRoutine(Network network, int patch)
    {
        StartCoroutine(UpdateRoutine(network, patch));
    }

    readonly Dictionary<string, int> Win = new Dictionary<string, int>();
    readonly Dictionary<string, int> Lose = new Dictionary<string, int>();

    /// <summary>
    /// On a tie, both comparisons fall to red, so red's champions count as both winners and losers
    /// and blue's as neither.
    /// </summary>
    public void ApplyMatch(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore)
    {
        var winTeam = blueScore > redScore ? blue : red;
        var loseTeam = blueScore < redScore ? blue : red;

        foreach (var w in winTeam)
        {
            if(Win.ContainsKey(w.Champ.Name)) Win[w.Champ.Name] += 1;
            else Win.Add(w.Champ.Name, 1);
        }

        foreach (var l in loseTeam)
        {
            if(Lose.ContainsKey(l.Champ.Name)) Lose[l.Champ.Name] += 1;
            else Lose.Add(l.Champ.Name, 1);
        }
    }
    
    private IEnumerator UpdateRoutine(Network network, int patch)
    {
        while (true)
        {
            UpdateData(network, patch);
            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// Champions never seen in a match count as zero instead of throwing on a missing key.
    /// </summary>
    private int WinCount(string champ)
    {
        return Win.ContainsKey(champ) ? Win[champ] : 0;
    }

    private int LoseCount(string champ)
    {
        return Lose.ContainsKey(champ) ? Lose[champ] : 0;
    }

    public void UpdateData(Network network, int patch)
    {
        List<ChampionInfo> champs = Config.GetChampionsByPatch(patch);
        // Comparing r to l sorts in descending order of tier value.
        champs.Sort((ChampionInfo l, ChampionInfo r) => network.GetTierValue(Config.GetChampionIndex(r.Name)).CompareTo(network.GetTierValue(Config.GetChampionIndex(l.Name))));
        GetComponent<GridContainer>().Init(Prefab, (GameObject obj, ChampionInfo data) =>
        {
            obj.GetComponent<ChampValueSlot>().Init(data.Name, network.GetTierValue(Config.GetChampionIndex(data.Name)), WinCount(data.Name), LoseCount(data.Name));

        }, champs);
        GetComponent<GridContainer>().FitHeight();
    }
}
