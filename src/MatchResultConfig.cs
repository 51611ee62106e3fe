/*
 * MatchReward carries a gold amount that Apply adds to the TodayData stored at index 0, and
 * MatchResultConfig builds one from the competition's GoldBase.
 */
using UnityEngine;

[System.Serializable]
public class MatchReward
{
    public int Gold;
    public MatchReward(int gold) { Gold = gold; }
    public void Apply()
    {
        Store.Global.Get<TodayData>(0).Gold += Gold;
    }
}

[CreateAssetMenu(fileName = "MatchResultConfig", menuName = "Config/MatchResultConfig")]
public class MatchResultConfig : ScriptableObject
{
    public MatchReward GetReward(CompetitionInfo competition, bool isWin)
    {
        var playerTeam = Store.Global.Get<TeamInfo>(0);
        // Rounds down, so a GoldBase of 150.7 gives 150.
        return new MatchReward(Mathf.FloorToInt(competition.GoldBase));
    }
}
