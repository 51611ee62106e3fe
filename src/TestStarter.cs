/*
 * Test bootstrap that creates a new save slot named after the current tick count. It fills the
 * global store with a new game at the chosen league level, team strength and gold, saves it and
 * loads the in-game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestStarter : MonoBehaviour
{
	public Config Config;
	public LeagueLevel Level;
	public TeamPower TeamPower;
	public int Gold;
	public bool WithAllChampion;
	public void Start()
	{
		string filename = $"slot_{System.DateTime.UtcNow.Ticks}.tfm";
		FileHandler.SetPrefsString("RecentPlaying", filename);
		Store.Global = new Store(Config, filename, false);
		Store.Global.Reset();
		Store.Global.Add(new NameData());
		Store.Global.Add(new TodayData(Gold, 2022));
		var todayData = Store.Global.Get<TodayData>(0);
		todayData.CoachName = "핫산";
		todayData.CoachHair = 0;
		todayData.IsPlayTutorial = true;
		// Higher levels raise PlayerCount and Patch; WithAllChampion sets Patch to 99 whatever the
		// level.
		if (Level == LeagueLevel.SemiPro)
		{
			todayData.PlayerCount = 3;
			todayData.Patch = 3;
		}
		if (Level == LeagueLevel.Pro2)
		{
			todayData.PlayerCount = 4;
			todayData.Patch = 5;
		}
		if (Level == LeagueLevel.Pro)
		{
			todayData.PlayerCount = 4;
			todayData.Patch = 7;
		}
		if (WithAllChampion)
		{
			todayData.Patch = 99;
		}
		
		Store.Global.Add(new PatchOrderData());
		Store.Global.Add(new ChampionPatch());
		Store.Global.Add(new EventData());
		Store.Global.Add(new UIData());
		Store.Global.Add(new AIGrowthData());
		Store.Global.Add(new KeepData());

		Store.Global.Get<PatchOrderData>(0).InitPatchOrder(todayData, null, Config.Game);
		// Level is offset by one to match competition config levels, the same offset the league
		// loop below uses. The team index is TeamPower times 4, capped at the last team; for
		// example, a TeamPower value of 1 picks team 4 if at least five teams exist.
		var info = Config.GetCompetitionConfigByLevel((int)Level + 1);
		int idx = Mathf.Min(info.Teams.Count - 1, (int)TeamPower * 4);
		var myTeam = info.Teams[idx].CreateTeam();
		myTeam.NameKey = I18n.Info.Table.Get(myTeam.NameKey);

		var leagues = new List<LeagueConfig>{ Config.Amateur, Config.SemiPro, Config.Pro2, Config.Pro };
		foreach (var league in leagues)
		{
			league.CreateLeage(league.Level == (int)Level + 1);
		}

		var worlds = Config.Worlds.CreateTeams();
		todayData.Worlds = worlds;

		TodayData.StartGame();
		Store.Global.SaveFile();
		SceneManager.LoadScene("InGameScene");
	}
}
