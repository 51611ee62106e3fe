/*
 * Sets up a local test match from inspector lists. It hides every athlete view and builds a Game
 * with the chosen event rule and strategies. It then creates one fixed-stat athlete per listed
 * player on each side, registers their champions and starts the view in the InMatch phase.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class TestMatchHandler : MatchHandler
{
    public List<AthleteStat> BluePlayer;
    public List<AthleteStat> RedPlayer;
    public List<string> BlueChamp;
    public List<string> RedChamp;
    public Strategy BlueStrategy;
    public Strategy RedStrategy;
    public EventMatchType EventType;
    public ChampionCategory EventCategory;

    protected override void Init()
    {
        foreach (var a in BlueAthletes) a.gameObject.SetActive(false);
        foreach (var a in RedAthletes) a.gameObject.SetActive(false);
        
        var eventData = new EventMatchData
        {
            Category = EventCategory,
            Type = EventType
        };
        Match = new MatchSchedule { EventMatch = eventData };
        Rule = CreateRule(eventData);
        // The seed is drawn from 0 up to, but not including, 100000000.
        Game = new Game(
            BluePlayer.Count,
            1,
            WinMatch,
            Config.Game,
            BlueTeam,
            RedTeam,
            new RandomWrapper(UnityEngine.Random.Range(0, 100000000)),
            true,
            Rule,
            BlueStrategy,
            RedStrategy
        );

        for (int i = 0; i < BluePlayer.Count; i++)
        {
            // Every test athlete gets attack 40 and defence 60; the entries in BluePlayer and
            // RedPlayer are only counted.
            var stat = new AthleteStat 
            { 
                Attack = ExpValue.ByStatValue(40), 
                Defence = ExpValue.ByStatValue(60),
                Exp = new ()
            };
            var properties = new List<AthleteProperty>();
            var canMask = false;
            // The name `i is a backtick path, so I18nTable.Get shows NameData.Names[i].
            var athlete = new Athlete(canMask, stat)
            {
                ID = i,
                Name = $"`{i}",
                Team = null,

                Look = new(),
                Result = new(),
                Properties = properties
            };
            BlueAthletes[i].gameObject.SetActive(true);
            BlueAthletes[i].Init(athlete);
            // InitInfo needs the champion object that AddChampion returns, so it must follow
            // registration.
            var main = Game.AddChampion(BlueChamp[i], TeamType.Blue, athlete);
            BlueAthletes[i].InitInfo(View, main, BlueChamp[i], false);
        }
        for (int i = 0; i < RedPlayer.Count; i++)
        {
            var stat = new AthleteStat { 
                Attack = ExpValue.ByStatValue(40), 
                Defence = ExpValue.ByStatValue(60),
                Exp = new ()
            };
            // Red athletes take IDs and names from 5 upward, so red index 0 is ID 5 with name `5.
            var athlete = new Athlete(false, stat) { ID = 5 + i, Name = $"`{5 + i}", 
                Team = null,

                Look = new(),
                Result = new(),
                Properties = new()
            };
            RedAthletes[i].gameObject.SetActive(true);
            RedAthletes[i].Init(athlete);
            var main = Game.AddChampion(RedChamp[i], TeamType.Red, athlete);
            RedAthletes[i].InitInfo(View, main, RedChamp[i], false);
        }
        // This loop runs to BluePlayer.Count for both sides, so RedAthletes needs at least that
        // many entries.
        for (int i = 0; i < BluePlayer.Count; i++)
        {
            BlueAthletes[i].InitMatch();
            RedAthletes[i].InitMatch();
        }

        KillLogList.Init(View);
        View.Init(Game);
        View.Subscribe<KillEvent>(OnKill);
        View.Run();
        View.IsPlay = true;
        Phase = MatchPhase.InMatch;
    }

    /// <summary>
    /// Overridden with an empty body; the base method is not called.
    /// </summary>
    public override void EndMatch()
    {
    }
}
