/*
 * Fills the Worlds report news view and captures in-match snapshots of the athletes on the side
 * whose team ID is 0, to illustrate generated league news. WorldsReportSlot and WorldsReportView
 * read team and tournament data from Store.Global. NewsImageHandler runs a coroutine that waits a
 * random delay in each match. It then moves FrameCam onto each champion while it is acting and
 * copies the render texture into an AthleteNewsImage. Set-end and match-end callbacks combine
 * those images with league standings to add meta, rookie and rival news to TodayData. InitData
 * empties the images for the next match.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Syvovan.UI;

public class WorldsReportSlot : MonoBehaviour
{
    public UILayoutConfig Layout;
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Text Name;
    public I18nLabel Win;
    public I18nLabel Sec;

    public void Init(int teamID)
    {
        var team = Store.Global.Get<TeamInfo>(teamID);
        // Counts every stored tournament this team won or finished second in.
        var win = Store.Global.Count<Competition>(c => c is Tournament && c.Winner == team);
        var sec = Store.Global.Count<Competition>(c => c is Tournament && c.Second == team);

        Icon.sprite = team.Logo;
        Name.text = team.Name;
        // Each count is passed as the value parameter of its label's translation.
        Win.SetBuildParam(new Dictionary<string, string>()
        {
            { "value", $"{win}" },
        });

        Sec.SetBuildParam(new Dictionary<string, string>()
        {
            { "value", $"{sec}" },
        });
    }
}

public class WorldsReportView : Ver2.NewsContents
{
    public UILayoutConfig Layout;
    public I18nLabel Contents;
    public I18nLabel LastWin;
    public I18nLabel LastSec;

    public GameObject SlotPrefab;
    public Transform WorldsContainer;

    public UnityEngine.UI.Image LastWinIcon;
    public UnityEngine.UI.Text LastWinName;

    public UnityEngine.UI.Image LastSecIcon;
    public UnityEngine.UI.Text LastSecName;

    protected override void InitInternal(News news)
    {
        var report = news as WorldsReportNews;
        // All three labels are built from the same report parameter set.
        Contents.SetBuildParam(report.ContentsParam);
        LastWin.SetBuildParam(report.ContentsParam);
        LastSec.SetBuildParam(report.ContentsParam);

        // Old slots are cleared before one slot is created for each team in report.Best.
        ObjectPool.ClearChild(WorldsContainer);
        foreach (var id in report.Best)
        {
            var obj = Instantiate(SlotPrefab);
            obj.GetComponent<WorldsReportSlot>().Init(id);
            // Passing false keeps the prefab's local layout under the container.
            obj.transform.SetParent(WorldsContainer, false);
        }

        var lastWin = Store.Global.Get<TeamInfo>(report.WinnerID);
        var lastSec = Store.Global.Get<TeamInfo>(report.SecondID);

        LastWinIcon.sprite = lastWin.Logo;
        LastWinName.text = lastWin.Name;
        // The player's own team is highlighted in yellow, and any other team is white.
        if (lastWin.ID == NetworkHandler.PlayerIndex)
        {
            LastWinName.color = Layout.GetColor("MainSelectedYellow");
        } else
        {
            LastWinName.color = Layout.GetColor("White");
        }

        LastSecIcon.sprite = lastSec.Logo;
        LastSecName.text = lastSec.Name;
        if (lastSec.ID == NetworkHandler.PlayerIndex)
        {
            LastSecName.color = Layout.GetColor("MainSelectedYellow");
        }
        else
        {
            LastSecName.color = Layout.GetColor("White");
        }
    }
}

public class AthleteNewsImage
{
    public int ID;
    public Texture2D Texture;
}

public static class ExtensionMethod
{
    public static Texture2D ToTexture2D(this RenderTexture rTex)
    {
        // RGB24 with no mipmaps, sized to match the render texture.
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
        var old_rt = RenderTexture.active;
        // ReadPixels reads from the active render texture, so this one is swapped in and the
        // previous one is restored afterwards.
        RenderTexture.active = rTex;

        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        // Apply uploads the pixels just read so the texture can be displayed.
        tex.Apply();

        RenderTexture.active = old_rt;
        return tex;
    }
}

public class NewsImageHandler : MonoBehaviour
{
    public Camera FrameCam;
    public RenderTexture Frame;
    public MatchHandler Handler;
    public GameView View;

    /// <summary>
    /// Holds at most one snapshot per athlete ID. UpdateRoutine fills it and InitData empties it.
    /// </summary>
    public List<AthleteNewsImage> Images = new List<AthleteNewsImage>();

    /// <summary>
    /// Elapsed match seconds before snapshots start. The value is 10 to 39, since integer
    /// Random.Range excludes its upper bound.
    /// </summary>
    private int StartDelay;
    /// <summary>
    /// Only ever set to true, so each handler writes at most one meta news item.
    /// </summary>
    private bool NewMeta;
    [System.NonSerialized]
    private List<Athlete> Rookie = new List<Athlete>();

    void Start()
    {
        InitData();
        StartCoroutine(UpdateRoutine());
    }

    void UpdateRookie(List<AthleteMatchStat> stats)
    {
        // The side whose team ID is 0 is treated as the player's team here and in the other
        // handlers.
        var slots = Handler.BlueTeam.ID == 0 ? Handler.BlueAthletes : Handler.RedAthletes;
        var league = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex).Participating as League;
        var playerCount = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).PlayerCount;

        if(league == null) return;

        for (int i = 0; i < playerCount; ++i)
        {
            var slot = slots[i];
            // Athletes whose Result.Set equals 1 are recorded as rookies.
            if (slot.GetInfo().Result.Set == 1)
            {
                Rookie.Add(slot.GetInfo());
            }
        }
    }

    void HandleSetEndNews(MatchSchedule schedule, List<AthleteMatchStat> stats, bool isWin)
    {
        // No news is written while the network state reports in-game, after a lost set, or once a
        // meta item exists.
        if (NetworkHandler.Instance.State.IsInGame()) return;
        if (!isWin) return;

        if (NewMeta) return;

        var slots = Handler.BlueTeam.ID == 0 ? Handler.BlueAthletes : Handler.RedAthletes;

        var myTeam = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
        var league = myTeam.Participating as League;
        var playerCount = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).PlayerCount;
        // The opponent is whichever schedule side does not have team ID 0.
        var enemyTeam = schedule.BlueTeam.ID == 0 ? schedule.RedTeam : schedule.BlueTeam;


        if (league == null || league.Playoff != null) return;
        var result = league.GetMatchResult(myTeam);
        // Requires a regular-season league and at least four played matches, so 3 wins and 1 loss
        // qualifies.
        if(result.Win + result.Lose < 4) return;

        // Pick and ban ranks from the game config are matched against each athlete's current
        // champion.
        var rankStat = GameStat.GetChampionRanks(Store.Global.Config.Game, null);
        for (int i = 0; i < playerCount; ++i)
        {
            var player = slots[i];
            var image = Images.Find(x => x.ID == player.GetInfo().ID);

            if (image == null) continue;

            var champRank = rankStat.Find(r => r.Name == player.Champion);
            // The first athlete who has a snapshot and whose champion has zero picks and zero bans
            // produces the meta news, using this set's kills, deaths and assists.
            if (champRank.PickCount == 0 && champRank.BanCount == 0)
            {
                var todayData = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
                var stat = stats.Find(s=>s.AthleteID == player.GetInfo().ID);
                todayData.AddNews(new LeagueNews(todayData.Time, "meta", null, new Dictionary<string, string>() {
                { "season", $"{todayData.Time.Season}" },
                { "league", league.Info.Name },
                { "round", $"{schedule.Round}" },
                { "team", myTeam.Name },
                { "enemy", enemyTeam.Name },
                { "champion", "champion." + champRank.Name.ToEnLower() },
                { "name", todayData.CoachName },
                { "athlete", player.GetInfo().Name },
                { "kill", $"{stat.Stat.Kill}" },
                { "death", $"{stat.Stat.Death}" },
                { "assist", $"{stat.Stat.Assist}" },
            }, image.Texture));
                NewMeta = true;
                return;
            }
        }
    }

    public void OnSetEnd(MatchSchedule schedule, List<AthleteMatchStat> stats, bool isWin)
    {
        // Rookies are recorded before news is considered for each finished set.
        UpdateRookie(stats);
        HandleSetEndNews(schedule, stats, isWin);
    }

    public void OnMatchEnd(MatchSchedule schedule, List<AthleteMatchStat> stats, bool isWin)
    {
        if (NetworkHandler.Instance.State.IsInGame()) return;
        var myTeam = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
        var league = myTeam.Participating as League;
        var todayData = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        var enemyTeam = schedule.BlueTeam.ID == 0 ? schedule.RedTeam : schedule.BlueTeam;

        //League가 아니거나 플레이오프일때
        if (league == null || league.Playoff != null) return;


        if (isWin)
        {
            //신인 승리 기사
            if (Rookie.Count > 0 && todayData.Time.Season != TodayData.FirstSeason && Rookie[0].Age <= 22)
            {
                // Only the first recorded rookie is reported, and only outside the first season,
                // when aged 22 or under and a snapshot exists. Kills, deaths and assists come from
                // league.GetPlayerResult, not from this match's stats.
                var athlete = Rookie[0];
                var image = Images.Find(x => x.ID == athlete.ID);

                if (image != null)
                {
                    var champion = stats.Find(s => s.AthleteID == athlete.ID).Stat.Champion;
                    var p = league.GetPlayerResult(athlete);
                    todayData.AddNews(new LeagueNews(todayData.Time, "rookie", new Dictionary<string, string>() {
                        { "athlete", athlete.Name }
                    }, new Dictionary<string, string>() {
                        { "athlete", athlete.Name },
                        { "season", $"{todayData.Time.Season}" },
                        { "league", league.Info.Name },
                        { "round", $"{schedule.Round}" },
                        { "team", myTeam.Name },
                        { "enemy", enemyTeam.Name },
                        { "champion", "champion." + champion.ToEnLower() },
                        { "name", todayData.CoachName },
                        { "kill", $"{p.Kill}" },
                        { "death", $"{p.Death}" },
                        { "assist", $"{p.Assist}" },
                    }, image.Texture));
                }
            }
            var myResult = league.GetMatchResult(myTeam);
            var rivalResult = league.GetMatchResult(enemyTeam);
            // Rival news needs three things: my wins exactly one above the opponent's, at least as
            // many played matches as league teams, and any snapshot. Images[0] supplies the
            // picture.
            if (myResult.Win - rivalResult.Win == 1 && myResult.Win + myResult.Lose >= league.Teams.Count && Images.Count>0)
            {
                var athlete = Images[0];
                // Set differences are formatted with an explicit sign, so 3 gives +3, -2 gives -2
                // and 0 gives +0.
                var diff = myResult.WinSet - myResult.LoseSet;
                var enemydiff = rivalResult.WinSet - rivalResult.LoseSet;
                todayData.AddNews(new LeagueNews(todayData.Time, "rival_win", new Dictionary<string, string>() {
                    { "team", myTeam.Name }
                }, new Dictionary<string, string>() {
                    { "team", myTeam.Name },
                    { "enemy", enemyTeam.Name },
                    { "rank", $"{league.GetRank(myTeam)}" },
                    { "win", $"{myResult.Win}" },
                    { "lose", $"{myResult.Lose}" },
                    { "set_diff", string.Format("{0:+#;-#;+0}", diff) },
                    { "enemy_rank", $"{league.GetRank(enemyTeam)}" },
                    { "enemy_win", $"{rivalResult.Win}" },
                    { "enemy_lose", $"{rivalResult.Lose}" },
                    { "enemy_set_diff",  string.Format("{0:+#;-#;+0}", enemydiff) }
                }, athlete.Texture));
            }
        }
        else
        {
            var myResult = league.GetMatchResult(myTeam);
            var rivalResult = league.GetMatchResult(enemyTeam);
            // Mirrors the win case: after a loss, the opponent must be exactly one win ahead.
            if (rivalResult.Win - myResult.Win == 1 && myResult.Win + myResult.Lose >= league.Teams.Count && Images.Count > 0)
            {
                var athlete = Images[0];
                var diff = myResult.WinSet - myResult.LoseSet;
                var enemydiff = rivalResult.WinSet - rivalResult.LoseSet;
                todayData.AddNews(new LeagueNews(todayData.Time, "rival_lose", new Dictionary<string, string>() {
                    { "team", myTeam.Name }
                }, new Dictionary<string, string>() {
                    { "team", myTeam.Name },
                    { "enemy", enemyTeam.Name },
                    { "rank", $"{league.GetRank(myTeam)}" },
                    { "win", $"{myResult.Win}" },
                    { "lose", $"{myResult.Lose}" },
                    { "set_diff", string.Format("{0:+#;-#;+0}", diff) },
                    { "enemy_rank", $"{league.GetRank(enemyTeam)}" },
                    { "enemy_win", $"{rivalResult.Win}" },
                    { "enemy_lose", $"{rivalResult.Lose}" },
                    { "enemy_set_diff",  string.Format("{0:+#;-#;+0}", enemydiff) }
                }, athlete.Texture));
            }
        }
    }

    public void InitData()
    {
        Images.Clear();
        // Each match gets a fresh random delay.
        StartDelay = UnityEngine.Random.Range(10, 40);
    }

    IEnumerator UpdateRoutine()
    {
        while(true)
        {
            // Runs once per frame, but checks only while the match phase is InMatch.
            yield return null;
            if(Handler.Phase == MatchPhase.InMatch)
            {
                // Frames divided by frames per second give elapsed seconds, so at 60 fps a delay
                // of 20 starts at frame 1200.
                if (View.NowFrame / Store.Global.Config.Game.Setting.FramePerSecond >= StartDelay)
                {
                    var athletes = Handler.BlueTeam.ID == 0 ? Handler.BlueAthletes : Handler.RedAthletes;

                    // Only the first PlayerCount athletes from the schedule are photographed.
                    foreach (var player in athletes.Take(Handler.GetSchedule().PlayerCount))
                    {
                        //타겟이 없을 때
                        if(Images.Find(d=>d.ID == player.GetInfo().ID) == null)
                        {
                            var view = View.GetChampionView(player.ID).GetComponent<ChampionView>();
                            //살아 있을 때
                            if (view.IsDead == false && ActionCheck(view))
                            {
                                var viewPos = view.transform.position;
                                // The camera keeps its own depth and is centred on the champion's
                                // x and y.
                                FrameCam.transform.position = new Vector3(viewPos.x, viewPos.y, FrameCam.transform.position.z);
                                // Waiting for the end of the frame lets FrameCam render into Frame
                                // at the new position before it is read.
                                yield return new WaitForEndOfFrame();

                                var image = Frame.ToTexture2D();
                                Images.Add(new AthleteNewsImage() { ID = player.GetInfo().ID, Texture = image });
                            }
                        }
                    }
                }
            }
        }
    }

    bool ActionCheck(ChampionView view)
    {
        // A base attack, skill or ultimate within the last two frames counts as acting, so
        // snapshots catch the champion mid-action.
        return (view.LastAction == "BaseAttack" || view.LastAction == "Skill" || view.LastAction == "Ult")
            && View.NowFrame - view.LastActionFrame <= 2;
    }
}
