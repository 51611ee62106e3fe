/*
 * Defines the news entries the game creates for events: an item gift, the report after the world
 * tournament, a finished event match, league reports with a picture, and new-champion training
 * results. Each passes fixed localisation keys for title and contents to the News base, with
 * parameters where the text needs them, and adds its own serialized fields. Some constructors read
 * or change global game state through Store.Global, so creating one has effects beyond the object
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 게임 내의 뉴스(이벤트 정보) 관련 자료형을 가진 파일
/// </summary>

/// <summary>
/// 새로운 아이템을 지급했을 때 출력되는 공지
/// </summary>
[System.Serializable]
public class GiftNews : News
{
    public override int Type => (int)NewsType.Gift;

    public int ItemType;
    public int ItemID;
    public int[] Materials;
    public string Name;

    /// <summary>
    /// Title and contents parameters are left empty; the item is described by the stored name,
    /// type, ID and materials instead.
    /// </summary>
    public GiftNews(SeasonTime date, string name, int itemType, int itemID, int[] materials) : base(date, "news.gift.title", new Dictionary<string, string>(), "news.gift.contents", new Dictionary<string, string>())
    {
        Name = name;
        ItemType = itemType;
        ItemID = itemID;
        Materials = materials;
    }
}

/// <summary>
/// 월드스를 종료한 후 출력되는 공지
/// </summary>
[System.Serializable]
public class WorldsReportNews : News
{
    public override int Type => (int)NewsType.WorldsReport;

    public int WinnerID;
    public int SecondID;
    public List<int> Best;

    public WorldsReportNews(SeasonTime date) : base(date, "news.worlds_report.title", new Dictionary<string, string>(), "news.worlds_report.contents", new Dictionary<string, string>())
    {
        BuildReport();
    }

    private void BuildReport()
    {
        // 우승/준우승자 기록 (none before the first season's Worlds)
        var worlds = Store.Global.QuerySingle<Competition>(c => c is Tournament && c.Season == Date.Season - 1);
        // Winner and runner-up come from the previous season's tournament; -1 stands for no such
        // tournament.
        WinnerID = worlds?.Winner.ID ?? -1;
        SecondID = worlds?.Second.ID ?? -1;
        // BEST 계산
        var worldTournaments = Store.Global.Query<Competition>((c) => c is Tournament);
        // For each team entered in this season's tournament, counts tournament wins and runner-up
        // finishes over all seasons.
        var counts = new Dictionary<int, (int win, int second)>();
        var participate = Store.Global.QuerySingle<Competition>(c => c is Tournament && c.Season == Date.Season).Teams;
        foreach(var t in participate)
        {
            var win = Store.Global.Count<Competition>(c => c is Tournament && c.Winner == t);
            var second = Store.Global.Count<Competition>(c => c is Tournament && c.Second == t);

            counts.Add(t.ID, (win, second));
        }

        participate.Sort((l, r) =>
        {
            // Value tuples compare wins first and runner-up finishes second; negating sorts
            // descending, so a team with 2 wins and 0 seconds ranks above one with 1 win and 5
            // seconds.
            return (-counts[l.ID].CompareTo(counts[r.ID]));
        });

        // Best keeps up to three team IDs.
        Best = new List<int>(participate.Take(3).Select(t => t.ID));
    }
}

/// <summary>
/// 이벤트전 스케줄이 나왔을 때 출력되는 공지
/// </summary>
[System.Serializable]
public class EventMatchReportNews : News
{
    public override int Type => (int)NewsType.EventMatchReport;

    public int scheduleID;

    public List<int> Players;

    public int Gold;

    /// <summary>
    /// Reports a finished event match; the player's team earns its league's match gold for it.
    /// </summary>
    public EventMatchReportNews(SeasonTime date, MatchSchedule match, List<Athlete> players)
        : base(date, "news.event_match_report.title", new Dictionary<string, string>(), "news.event_match_report.contents",
            new Dictionary<string, string> { { "match", match.EventMatch.GetTitle() }, { "blue", $"{match.BlueScore}" }, { "red", $"{match.RedScore}" } })
    {
        scheduleID = match.ID;
        Players = players.Select(p => p.ID).ToList();
        // The team with ID 0 is taken as the player's team; its gold is the GoldBase of this
        // season's league containing it, or 0 if none is found.
        var team = Store.Global.Get<TeamInfo>(0);
        Gold = Store.Global.QuerySingle<Competition>(c => c is League && c.Season == date.Season && c.Teams.Contains(team))?.Info.GoldBase ?? 0;
        // Gold is credited as soon as the news is constructed, so each construction pays once.
        Store.Global.Get<TodayData>(0).AddGold(Gold);
    }
}

[System.Serializable]
public class LeagueNews : News
{
    public override int Type => (int)NewsType.League;

    public byte[] PictureData;

    public int ReporterIndex;

    public string SubTitle;

    /// <summary>
    /// Not serialized, so it is rebuilt from PictureData the first time Texture is read after
    /// loading.
    /// </summary>
    [System.NonSerialized]
    private Texture2D Cache;

    public LeagueNews(SeasonTime date, string type, Dictionary<string, string> titleParam, Dictionary<string, string> contentsParam, Texture2D texture)
        : base(date, "news.report.title", titleParam, $"news.report.{type}.contents", contentsParam)
    {
        SubTitle = $"news.report.{type}.title";

        // The picture is kept as PNG bytes so that it survives serialization.
        PictureData = texture.EncodeToPNG();
        var reporterCount = I18n.Info.Table.GetSize("news.interview.reporter");
        // Unity's integer Range excludes the upper bound, so the index runs from 0 to
        // reporterCount - 1.
        ReporterIndex = Random.Range(0, reporterCount);
    }

    public LeagueNews(SeasonTime date, string type, Dictionary<string, string> titleParam, Dictionary<string, string> contentsParam, byte[] data) : base(date, "news.report.title", titleParam, $"news.report.{type}.contents", contentsParam)
    {
        SubTitle = $"news.report.{type}.title";

        PictureData = data;
        var reporterCount = I18n.Info.Table.GetSize("news.interview.reporter");
        ReporterIndex = Random.Range(0, reporterCount);
    }

    public Texture2D Texture
    {
        get
        {
            if (Cache == null)
            {
                // LoadImage replaces the 2 by 2 placeholder with the decoded image size; point
                // filtering keeps pixels sharp when scaled.
                Cache = new Texture2D(2, 2);
                Cache.LoadImage(PictureData);
                Cache.filterMode = FilterMode.Point;
            }

            return Cache;
        }
    }
}

/// <summary>
/// 신챔피언 훈련 결과에 대한 보고서
/// </summary>
[System.Serializable]
public class NewChampionReportNews : News
{
    public override int Type => (int)NewsType.NewChampReport;

    public List<(int id, string pick)> Athletes;

    public NewChampionReportNews(SeasonTime date, List<Athlete> athletes) : base(date, "news.champion_training_report.title", new Dictionary<string, string>(), "news.champion_training_report.contents", new Dictionary<string, string>())
    {
        // Stores each athlete's ID together with the champion name from TrainingNewChamp.
        Athletes = athletes.Select(a => (a.ID, a.TrainingNewChamp)).ToList();
    }
}
