/*
 * Gathers a finished competition's season summary into one serializable record: the top kill and
 * assist athletes, the winner's and runner-up's records, and the rewards configured for the
 * competition's level. CreateSeasonResult fills those fields from one competition at once; Season,
 * PlayerCount, the name fields, Promote, Demote and Competition are not set by it.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 시즌 종료 결과를 보여주기 위한 자료형
/// </summary>
[System.Serializable]
public class SeasonResult : Savable
{
    public int Season;
    public int PlayerCount;
    public string Name;
    public string NextName;
    public string PreName;

    public List<TeamInfo> Promote;
    public List<TeamInfo> Demote;

    public TeamInfo Winner;
    public int WinnerItemType;
    public int WinnerItemID;
    public int WinnerWin;
    public int WinnerLose;
    public int WinnerSetDiff;
    public int WinnerGold;

    public TeamInfo Second;
    public int SecondItemType;
    public int SecondItemID;
    public int SecondWin;
    public int SecondLose;
    public int SecondSetDiff;
    public int SecondGold;

    public int KillGold;
    public int AssistGold;

    public TeamInfo MostKillTeam;
    public Athlete MostKill;
    public int KillCount;

    public TeamInfo MostAssistTeam;
    public Athlete MostAssist;
    public int AssistCount;

    public Competition Competition;

    /// <summary>
    /// 대회 결과를 바탕으로 시즌 결과 데이터를 생성
    /// </summary>
    public void CreateSeasonResult(Competition nowComp)
    {
        // The last entry of each ranking list is taken as the top athlete.
        var kill = nowComp.GetKillRankList(false).Last();
        var assist = nowComp.GetAssistRankList(false).Last();

        MostKillTeam = kill.Athlete.Team;
        MostKill = kill.Athlete;
        KillCount = kill.Kill;

        MostAssistTeam = assist.Athlete.Team;
        MostAssist = assist.Athlete;
        AssistCount = assist.Assist;

        var winner = nowComp.Winner;
        var second = nowComp.Second;

        // Match records are linked to the two teams by their name key.
        var wm = nowComp.MatchResults.Find(r => r.Name == winner.NameKey);
        var sm = nowComp.MatchResults.Find(r => r.Name == second.NameKey);

        var detail = Store.Global.Config.GetCompetitionConfigByLevel(nowComp.Info.Level);

        KillGold = detail.KillGold;
        AssistGold = detail.AssistGold;

        Winner = winner;
        // Each reward item is stored as a pair, x as the item type and y as its ID.
        WinnerItemType = detail.WinItem.x;
        WinnerItemID = detail.WinItem.y;
        WinnerWin = wm.Win;
        WinnerLose = wm.Lose;
        // Set difference is sets won minus sets lost, so 8 won and 3 lost gives 5.
        WinnerSetDiff = wm.WinSet - wm.LoseSet;
        WinnerGold = detail.WinGold;

        Second = second;
        SecondItemType = detail.SecondItem.x;
        SecondItemID = detail.SecondItem.y;
        SecondWin = sm.Win;
        SecondLose = sm.Lose;
        SecondSetDiff = sm.WinSet - sm.LoseSet;
        SecondGold = detail.SecondGold;
    }
}
