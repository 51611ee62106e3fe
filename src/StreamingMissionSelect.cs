/*
 * Popup where the player picks one of four streaming missions for the chosen athlete. Opening it
 * stores the athlete, rebuilds the mission slots, preselects the first one and starts the
 * athlete's walk. Choosing a slot records its probability and reward, and StartStreaming passes
 * the probability to the progress popup. Closing hides the scene and returns to athlete selection.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StreamingMissionSelect : Ver2.PopupWindow
{
	public StreamingConfig Config;
	public StreamingAthleteSelect AthleteSelect;
	public StreamingProgress Progress;
	public I18nLabel State;

	public GameObject Scenario;

	public Transform MissionContainer;
	public GameObject MissionPrefab;
	public List<GameObject> Missions;

	public I18nLabel Prob;
	public I18nLabel Reward;
	public Text Gold;

	private int Seed;

	[System.NonSerialized]
	private Athlete Info;

	private int SelectedProb;
	private RangeInfo SelectedReward;

	private void Update()
	{
		Gold.text = $"{Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold}";
	}

	private void Start()
	{
		// The seed is picked once per component lifetime. Combined with the athlete ID in
		// InitMissions, it makes reopening for the same athlete produce the same missions.
		Seed = Random.Range(0, 10_000_000);
	}

	public void Open(Athlete athlete)
	{
		Info = athlete;
		Open();
	}

	protected override void OpenAfter()
	{
		State.SetBuildParam(new Dictionary<string, string>()
		{
			{ "name", Info.Name },
		});
		InitMissions();
		Missions[0].GetComponent<StreamingMissionSlot>().Click();

		Scenario.GetComponent<HairMover>().Init(Info);
		Scenario.SetActive(true);
		Scenario.GetComponent<StreamingAthlete>().Init();
		Scenario.GetComponent<StreamingAthlete>().Move();
	}

	private void InitMissions()
	{
		var rand = new RandomWrapper(Seed + Info.ID);
		foreach (var mission in Missions)
			Destroy(mission);
		Missions.Clear();

		// Slot 0 always uses option type 0 at difficulty 0. Slots 1 to 3 take the first three
		// shuffled types from 1 to Count-1 at difficulties 0, 1 and 2, so Options needs at least
		// four entries.
		AddMission(rand, 0, 0, 0);

		List<int> randomIndices = new List<int>();
		for (int i = 1; i < Config.Options.Count; i++)
			randomIndices.Add(i);
		rand.Shuffle(randomIndices);

		for (int i = 0; i < 3; i++)
		{
			AddMission(rand, i+1, randomIndices[i], i);
		}
	}

	private void AddMission(IRandomInterface rand, int idx, int type, int difficult)
	{
		// Probability is capped at 100, and the reward range is computed from that capped value.
		int prob = Mathf.Min(100, Config.GetProb(rand, Info, type, difficult));
		int value = Config.GetValue(rand, type, difficult);
		var reward = Config.GetReward(NetworkHandler.PlayerIndex, Info, prob);
		var go = Instantiate(MissionPrefab);
		go.transform.SetParent(MissionContainer, false);
		go.GetComponent<StreamingMissionSlot>().Init(this, idx, type, prob, value, reward);
		Missions.Add(go);
	}

	public void Select(int idx, int prob, RangeInfo reward)
	{
		SelectedProb = prob;
		SelectedReward = reward;
		for (int i = 0; i < Missions.Count; i++)
		{
			// Only the slot at list position idx is focused; positions match idx because
			// AddMission runs in order 0 to 3.
			Missions[i].GetComponent<UIHover>().Focused = i == idx;
		}
		Prob.SetBuildParam(new Dictionary<string, string>()
		{
			{ "value", $"{prob}" },
		});
		Reward.SetBuildParam(new Dictionary<string, string>()
		{
			{ "min", $"{reward.Min}" },
			{ "max", $"{reward.Max}" },
		});
	}

	public void StartStreaming()
	{
		base.Close();
		Progress.Open(Info, SelectedProb);
	}

	public override void Close()
	{
		base.Close();
		Scenario.SetActive(false);
		Scenario.GetComponent<Animator>().SetBool("Move", false);
		Scenario.GetComponent<Animator>().SetBool("Gaming", false);
		AthleteSelect.Open();
	}
}
