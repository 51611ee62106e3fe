/*
 * Shows the competition screen for the team with ID 0: a tournament bracket or a league table,
 * chosen by the runtime type of its Participating competition, or else a personal rank panel. LT
 * and RT flip ViewTeamRank and rerun OnEnable to redraw. Each Init method switches the Tournament
 * and League roots itself, so only one of them is active after a redraw.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Syvovan;

public class ComputerRankPage : MonoBehaviour
{
    public InputHandler Input;

    // 내가 참여하고 있는 대회
    public GameObject Tournament;

    // 내가 참여하고 있는 리그
    public GameObject League;

    // 선수 개인 랭킹
    public GameObject Rank;

    public SelectIndicator TeamRankIndicator;
    public SelectIndicator PersonalRankIndicator;
    private bool ViewTeamRank = true;

    // ------------------------------------------------------
    private void Start()
    {
        // LT and RT call the same toggle, so either one switches views.
        Input.BindButton(ButtonType.LT, 0, ToggleRank);
        Input.BindButton(ButtonType.RT, 0, ToggleRank);

        // A competition that is neither a Tournament nor a League leaves both roots as they were.
        var competitition = Store.Global.Get<TeamInfo>(0).Participating;
        if (competitition is Tournament) InitTournament(competitition as Tournament);
        if (competitition is League) InitLeague(competitition as League);
    }

    private void ToggleRank()
    {
        ViewTeamRank = !ViewTeamRank;
        // OnEnable is called directly to redraw with the new flag; it also reruns each time the
        // page is re-enabled.
        OnEnable();
    }

    private void OnEnable()
    {
        var competitition = Store.Global.Get<TeamInfo>(0).Participating;
        if (ViewTeamRank)
        {
            TeamRankIndicator.Focus(true);
            PersonalRankIndicator.Focus(false);
            Rank.SetActive(false);
            if (competitition is Tournament)
            {
                InitTournament(competitition as Tournament);
            }
            if (competitition is League)
            {
                InitLeague(competitition as League);
            }
        }
        else
        {
            // The personal view hides both team roots and only switches the Rank panel on.
            TeamRankIndicator.Focus(false);
            PersonalRankIndicator.Focus(true);
            Rank.SetActive(true);
            League.SetActive(false);
            Tournament.SetActive(false);
        }
    }

    // --------------------------------------
    // Part: Tournament
    // --------------------------------------

    public Text TournamentName;
    public List<ComputerRankTeam> Teams;

    public List<ComputerRankMatch> Matches16;
    public List<ComputerRankMatch> Matches8;
    public List<ComputerRankMatch> Matches4;
    public List<ComputerRankMatch> Matches2;
    public Text Winner;

    // --------------------------------------
    // Part: League
    // --------------------------------------
    public TMPro.TextMeshProUGUI LeagueName;
    public List<LeagueTeamSlot> LeagueTeams;

    // --------------------------------------
    // Functions
    // --------------------------------------

    private void InitLeague(League league)
    {
        Tournament.SetActive(false);
        League.SetActive(true);

        LeagueName.text = I18n.Info.Table.Get(league.Info.Name);

        // Sorting a copy leaves league.MatchResults in its order; Sort then Reverse puts the
        // result that compares greatest first.
        List<MatchResult> infos = new List<MatchResult>(league.MatchResults);
        infos.Sort();
        infos.Reverse();
        // 순위는 2~3위가 같을 수 있기 때문에 혼동을 막는다.
        int rank = 1;

        // Dense ranking: rank rises by one for each strictly worse result, so A > B = C > D gives
        // 1, 2, 2, 3. LeagueTeams needs at least as many slots as there are results.
        for (int i = 0; i < infos.Count; i++)
        {
            LeagueTeams[i].gameObject.SetActive(true);

            // 이전 랭킹과 다르지만, 성적은 더 못한 경우
            if (i > 0 && infos[i].CompareTo(infos[i-1]) < 0)
                rank++;

            // Results are matched to teams by NameKey equal to MatchResult.Name.
            TeamInfo team = league.Teams.Find(t => t.NameKey == infos[i].Name);
            LeagueTeams[i].Init(rank, infos[i], team);
        }

        for (int i = infos.Count; i < LeagueTeams.Count; i++)
        {
            LeagueTeams[i].gameObject.SetActive(false);
        }
    }

    private void InitTournament(Tournament tournament)
    {
        Tournament.SetActive(true);
        League.SetActive(false);

        // Teams take the first-round order, and Matches[0] to Matches[3] feed the four columns,
        // with each list index matching the match index in that round.
        for (int i = 0; i < Teams.Count;     i++) Teams[i].Init(tournament.TeamOrder[0][i]);
        for (int i = 0; i < Matches16.Count; i++) Matches16[i].Init(tournament.Matches[0][i]);
        for (int i = 0; i < Matches8.Count;  i++) Matches8[i].Init( tournament.Matches[1][i]);
        for (int i = 0; i < Matches4.Count;  i++) Matches4[i].Init( tournament.Matches[2][i]);
        for (int i = 0; i < Matches2.Count;  i++) Matches2[i].Init( tournament.Matches[3][i]);

        TournamentName.text = tournament.Info.Name;
        // Matches[3][0] is the last round's match; its winner's name is shown only once it is
        // playing, otherwise the label is cleared.
        if (tournament.Matches[3][0].IsPlaying == false)
            Winner.text = "";
        else
            Winner.text = tournament.Matches[3][0].Winner.Name;
    }
}
