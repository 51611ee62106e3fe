/*
 * Popup that plays out a streaming session. OpenAfter resets the display and requests a result,
 * from the server in a game or computed locally otherwise. It then starts three coroutines, and
 * each waits until the static StreamingResult is set. The bar fills while chat lines and donations
 * appear, then success or failure is shown with the after-donations and closing chat. Only then
 * can Done close the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Syvovan.UI;
using UnityEngine.UI;

public class StreamingProgress : Ver2.PopupWindow
{
	public Config Config;
	public StreamingConfig StreamingConfig;
	public UILayoutConfig Layout;

	public GameObject Result;
	public RectTransform Gauge;
	public RectTransform Bar;
	public I18nLabel State;
	public Text Reward;
	public Text Gold;
	public Button Done;
	public WeeklyPanel Panel;

	public GameObject Scenario;

	public GameObject ChatPrefab;
	public GameObject DonationPrefab;
	public UIList Chats;
	private readonly List<GameObject> Effects = new List<GameObject>();
	public List<GameObject> DonationIconPrefab;
	public GameObject StreamingCamera;

	[System.NonSerialized]
	private Athlete Info;

	private const float ProgressTime = 2.5f;
	private int Prob;

	private bool InProgress;

	private int RewardValue;

	private int StartGold;

	/// <summary>
	/// Static so the static packet handler can store the server's result. OpenAfter sets it to null
	/// before each request, so a result from an earlier stream is not reused.
	/// </summary>
	private static StreamingResult StreamingResult;

	public void Open(Athlete athlete, int prob)
	{
		Info = athlete;
		Info.PlayStreaming = true;
		Prob = prob;
		RewardValue = 0;
		InProgress = false;

		foreach (var effect in Effects)
			Destroy(effect);
		Effects.Clear();
		Open();
	}

	private void StartStreaming()
	{
		if (NetworkHandler.Instance.State.IsInGame())
		{
			NetworkHandler.Instance.SendToServer<StreamingStartPacket>(new StreamingStartPacket
			{
				Athlete = Info.ID,
				Prob = Prob
			});
		}
		else
		{
			// Outside a game session the result is computed at once, so the coroutines started
			// next find it already set.
			StreamingResult = StreamingHandler.CreateResult(Info.ID, Prob);
		}
	}

	protected override void OpenAfter()
	{
		Chats.Clear();
		Done.interactable = false;
		State.SetBuildParam(new Dictionary<string, string>()
		{
			{ "name", Info.Name},
		});
		Result.GetComponent<I18nLabel>().color = Layout.GetColor("White");
		Result.GetComponent<I18nLabel>().text = "weekly.streaming.progress";
		StartGold = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Gold;
		Reward.text = "0";
		Gold.text = $"{StartGold + RewardValue}";

		Bar.sizeDelta = new Vector2(0, Bar.sizeDelta.y);
		StreamingResult = null;

		StartStreaming();
		StartCoroutine(ChatRoutine("going", ProgressTime));
		StartCoroutine(ProgressRoutine());
		StartCoroutine(DonationRoutine(ProgressTime, true));
	}

	private IEnumerator DonationRoutine(float time, bool effect)
	{
		while (StreamingResult == null)
			yield return null;
		float t = 0;
		// Each tick shows every donation whose Timing is at or below t and then removes those
		// entries from the result's list, so each donation is shown once.
		var donations = effect ? StreamingResult.Donations : StreamingResult.AfterDonations;
		while (true)
		{
			yield return new WaitForSeconds(0.1f);
			t += 0.1f;
			if (t >= time)
				break;
			foreach (var donation in donations.FindAll(di => di.Timing <= t))
			{
				RewardValue += donation.Gold;
				Reward.text = $"{RewardValue}";
				Gold.text = $"{StartGold + RewardValue}";
				Chats.Add<int>(DonationPrefab, (obj, data) =>
				{
					obj.GetComponent<StreamingDonation>().Init(data);
				}, donation.Gold);
				if (effect)
					AddDonationIcon();
			}
			donations.RemoveAll(di => di.Timing <= t);
		}
	}

	private void AddDonationIcon()
	{
		var Gift = DonationIconPrefab.RandomSelect(new UnityRandom());
		var icon = GameObject.Instantiate(Gift);
		float height = Gift.GetComponent<RectTransform>().anchoredPosition.y;
		icon.transform.SetParent(Gauge, false);
		// Each icon is placed at the bar's current width, so it marks the point of progress when
		// the donation came in; it keeps the prefab's vertical offset.
		icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(Bar.sizeDelta.x, height);
		Effects.Add(icon);
	}

	private IEnumerator ChatRoutine(string type, float wait)
	{
		while (StreamingResult == null)
			yield return null;
		// InProgress is true only while a chat loop runs; Update uses it to keep the chat list
		// scrolled to the end.
		yield return new WaitForSeconds(0.2f);
		InProgress = true;
		float t = 0;
		while (true)
		{
			// A new line comes every 0.05 to 0.11 seconds, so a 2.5-second phase adds about 22 to
			// 49 chat lines.
			float w = Random.Range(0.05f, 0.11f);
			yield return new WaitForSeconds(w);
			t += w;
			if (t >= wait)
				break;
			AddChat(type);
		}
		InProgress = false;
	}

	private void Update()
	{
		if (InProgress)
			Chats.MoveToEnd();
	}

	private void AddChat(string type)
	{
		int max = I18n.Info.Table.GetSize("weekly.streaming.chat." + type);
		int chatIdx = Random.Range(0, max);
		var anotherChampion = Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).RandomSelect(new UnityRandom()).NameKey;
		string chat = new I18nString($"weekly.streaming.chat.{type}[{chatIdx}]", I18n.Info.Table).Build(new Dictionary<string, string>()
		{
			{ "name", Info.Name },
			{ "team", Info.Team.Name },
			{ "champion", anotherChampion },
		});
		Chats.Add<string>(ChatPrefab, (obj, data) =>
		{
			obj.GetComponent<StreamingChat>().Init(data);
		}, chat);
		Chats.MoveToEnd();
	}

	private IEnumerator ProgressRoutine()
	{
		while (StreamingResult == null)
			yield return null;
		// After a half-second pause the bar fills from zero to the gauge width over ProgressTime.
		// With the later half-second pause, the outcome appears about 3.5 seconds after the result
		// arrives.
		yield return new WaitForSeconds(0.5f);
		yield return UIAnimations.Ease(0, Gauge.sizeDelta.x, EasingFunction.Ease.Linear, ProgressTime, w =>
		{
			Bar.sizeDelta = new Vector2(w, Bar.sizeDelta.y);
		});
		Chats.MoveToEnd();
		yield return new WaitForSeconds(0.5f);
		if (StreamingResult.Success)
		{
			// On success the mission reward is added to the shown total. The after-donations then
			// run for one second alongside the one-second closing chat, and this coroutine waits
			// for that chat to end.
			RewardValue += StreamingResult.Reward;
			Reward.text = $"{RewardValue}";
			Gold.text = $"{StartGold + RewardValue}";
			Result.GetComponent<I18nLabel>().color = Layout.GetColor("MainSelectedYellow");
			Result.GetComponent<I18nLabel>().text = "weekly.streaming.succeed";
			Scenario.GetComponent<Animator>().SetBool("StreamingSuccess", true);
			StartCoroutine(DonationRoutine(1, false));
			yield return ChatRoutine("succeed", 1f);
		}
		else
		{
			Result.GetComponent<I18nLabel>().color = Layout.GetColor("WarnRed");
			Result.GetComponent<I18nLabel>().text = "weekly.streaming.failed";
			Scenario.GetComponent<Animator>().SetBool("StreamingFail", true);
			StartCoroutine(DonationRoutine(1, false));
			yield return ChatRoutine("failed", 1f);
		}
		// Done becomes interactable only here, and Close checks it, so the popup cannot be
		// dismissed while the stream is still playing.
		Done.interactable = true;
		GetComponent<UIElement>().TriggerFocus();
	}

	public override void Close()
	{
		if (!Done.IsInteractable())
			return;
		base.Close();
		Scenario.SetActive(false);
		StreamingCamera.SetActive(false);
		Panel.Open();
	}

	[SubscribePacket]
	static public void OnStreamingResult(StreamingResultPacket packet)
	{
		StreamingResult = packet.Result;
	}
}
