/*
 * Plays the special training sequence for one athlete and shows its outcome. Open stores the
 * athlete, the training index (0 attack, 1 defence, 2 and up a champion exp slot) and the sub
 * mode. OpenAfter then either computes the result locally or sends a start packet to the server,
 * whose reply lands in the static TrainingResult through OnTrainingResult. ProgressRoutine waits
 * for that result and plays three one-second attack rounds while the bar fills over three seconds.
 * It then hands off to DoneStatRoutine for sub 0 or DoneChangeRoutine otherwise, and Done stays
 * disabled, which also blocks Close, until that sequence ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections;
using Syvovan.UI;

public class SpecialProgress : Ver2.PopupWindow
{
    public SpecialTrainingConfig Training;
    public Config Config;
    public UILayoutConfig Layout;
    public RectTransform Gauge;
    public RectTransform Bar;
    public Text Gold;
    public Button Done;
    public WeeklyPanel Panel;
    public GameObject Athlete;
    public GameObject Coach;
    public GameObject SpecialCamera;
    public Transform MyPos;
    public Transform EnemyPos;

    public GameObject StatDone;
    public GameObject StatUp;
    public I18nLabel StatName;
    public GameObject StatAttack;
    public GameObject StatDefence;
    public GameObject StatChampion;
    public RectTransform StatDoneBG;
    public RectTransform StatGreenGauge;
    public RectTransform StatYellowGauge;
    public I18nLabel StatGetResult;
    public Text StatValue;

    public GameObject ChangeDone;
    public Image Pre;
    public Image After;
    public I18nLabel ChangePreName;
    public Text ChangePreValue;
    public I18nLabel ChangeAfterName;
    public Text ChangeAfterValue;
    public I18nLabel ChangeResult;

    public GameObject Progress;
    public I18nLabel State;

    public GameObject SuperEffect;
    public GameObject StatGreat;
    public GameObject ChangeGreat;

    /// <summary>
    /// Athlete being trained; set by Open before the window opens.
    /// </summary>
    [NonSerialized] Athlete Info;
    /// <summary>
    /// Training chosen in the select window: Index 0 is attack, 1 is defence, and 2 and up is the
    /// champion exp at Index - 2. Sub 0 is exp training, 1 is a random change, and 2 to 6 is a
    /// change restricted to one champion category.
    /// </summary>
    int Index;
    int Sub;
    /// <summary>
    /// Static so that the static packet handler OnTrainingResult can deliver the server's reply;
    /// null means no result yet, and ProgressRoutine polls on that.
    /// </summary>
    static SpecialTrainingResult TrainingResult;

    /// <summary>
    /// Champion views spawned for the animation and destroyed on Close; MyChamp is replaced every
    /// round.
    /// </summary>
    GameObject MyChamp;
    GameObject EnemyChamp;

    public void Open(Athlete athlete, int index, int sub)
    {
        Info = athlete;
        Index = index;
        Sub = sub;
        Open();
    }

    /// <summary>
    /// Localization key for the State label. Sub is only consulted for Index 2 and up, and a Sub
    /// outside 0 to 6 gives an empty key.
    /// </summary>
    string TrainingType
    {
        get
        {
            if (Index == 0) return "weekly.stat.attack";
            if (Index == 1) return "weekly.stat.defence";
            switch (Sub)
            {
                case 0:
                    return "weekly.stat.exp";
                case 1:
                    return "weekly.stat.exp_change.random";
                case 2:
                    return "weekly.stat.exp_change.melee";
                case 3:
                    return "weekly.stat.exp_change.ranger";
                case 4:
                    return "weekly.stat.exp_change.magician";
                case 5:
                    return "weekly.stat.exp_change.priest";
                case 6:
                    return "weekly.stat.exp_change.assassin";
            }
            return "";
        }
    }

    protected override void OpenAfter()
    {
        GetComponent<Ver2.AthleteBrief>().Init(Info);
        // Fills the gold text right away instead of waiting for the next frame's Update.
        Update();
        // Keeps Close blocked until ProgressRoutine re-enables the button at the end.
        Done.interactable = false;
        StatDone.SetActive(false);
        ChangeDone.SetActive(false);
        Progress.SetActive(true);
        State.SetBuildParam(new Dictionary<string, string>() { { "training", TrainingType } });
        // Clears any result left by an earlier session; without this ProgressRoutine would skip
        // its wait and show the previous outcome.
        TrainingResult = null;
        InitTrainingData();
        // The bar starts empty, and ProgressRoutine widens it to the Gauge width.
        Bar.sizeDelta = new Vector2(0, Bar.sizeDelta.y);
        StartCoroutine(ProgressRoutine());
    }

    void InitTrainingData()
    {
        // Outside a networked game the result is computed and applied here synchronously, so
        // ProgressRoutine finds it on its first check. Otherwise the server validates the request
        // and answers with SpecialTrainingResultPacket.
        if(!NetworkHandler.Instance.State.IsInGame())
        {
            TrainingResult = SpecialTrainingHandler.CreateResult(Info, Index, Sub);
            return;
        }
        NetworkHandler.Instance.SendToServer(new SpecialTrainingStartPacket()
        {
            Athlete = Info.ID,
            Index = Index,
            Sub = Sub
        });
    }

    /// <summary>
    /// Writes the shared static field, so the waiting ProgressRoutine picks the result up on its
    /// next frame.
    /// </summary>
    [SubscribePacket]
    public static void OnTrainingResult(SpecialTrainingResultPacket packet)
    {
        TrainingResult = packet.Result;
    }

    /// <summary>
    /// Picks a champion name to flash during the change animation. Candidates are champions of
    /// today's patch other than PreStat that the athlete has no exp in, with AfterStat let through
    /// even though the athlete now holds it. sub is Sub - 1, so 0 allows any category and 1 to 5
    /// keep only champions whose Category casts to that number.
    /// </summary>
    string GetChanged(int sub)
    {
        var candidates = Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).Where(c => c.Name != TrainingResult.PreStat
                    && Info.GetRawExps().All(has => c.Name == TrainingResult.AfterStat || has.Name != c.Name)).ToList();
        if (sub != 0)
        {
            candidates = candidates.Where(c => (int)c.Category == sub).ToList();
        }
        return candidates.RandomSelect(new UnityRandom()).Name;
    }

    /// <summary>
    /// Unity Update: refreshes the gold text every frame.
    /// </summary>
    private void Update()
    {
        var td = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        Gold.text = $"{td.Gold}";
    }

    public override void Close()
    {
        // Ignored while the training sequence runs, so the popup cannot be dismissed midway.
        if (!Done.IsInteractable()) return;
        Destroy(MyChamp);
        Destroy(EnemyChamp);
        base.Close();
        SpecialCamera.SetActive(false);
        Panel.Open();
    }

    /// <summary>
    /// Returns the champion view for animation round idx; the attacker lambda spawns a fresh view
    /// on each call.
    /// </summary>
    delegate GameObject ProgressChamp(int idx);

    /// <summary>
    /// Instantiates the champion's view prefab and draws it on the Foreground sorting layer.
    /// </summary>
    GameObject SpawnChampion(string champ)
    {
        var go = Instantiate(Config.GetEntityViewInfo(champ).ViewPrefab);
        go.GetComponent<SpriteRenderer>().sortingLayerName = "Foreground";
        return go;
    }

    GameObject SpawnRandomChampion()
    {
        var candidates = Config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch);
        return SpawnChampion(candidates.RandomSelect(new UnityRandom()).Name);
    }

    /// <summary>
    /// Each pass takes 0.1 + 0.6 + 0.3 = 1 second and lowers time by one. Time 3 therefore runs
    /// rounds idx 0, 1 and 2 over three seconds, matching the bar fill. Both champions are fetched
    /// at the start of a round, before the attack trigger.
    /// </summary>
    IEnumerator AniRoutine(ProgressChamp getAttack, ProgressChamp getDefence, float time)
    {
        int idx = 0;
        while(time > 0)
        {
            var attack = getAttack(idx);
            var defence = getDefence(idx);
            yield return new WaitForSeconds(0.1f);
            attack.GetComponent<Animator>().SetTrigger("Attack");
            yield return new WaitForSeconds(0.6f);
            defence.GetComponent<Animator>().SetTrigger("Hit");
            defence.GetComponent<ChampionView>().HandleFlash(new FlashEvent(-1, -1, Color.white, 0.12f, true, 1, 0));
            yield return new WaitForSeconds(0.3f);
            time--;
            idx++;
        }
    }

    IEnumerator ProgressRoutine()
    {
        // Polls once per frame; without a result the routine stays here.
        while(TrainingResult == null)
        {
            yield return null;
        }
        // The opponent is a random champion of today's patch, mirrored, with ChampionView disabled
        // and its shield range hidden, placed at EnemyPos.
        EnemyChamp = SpawnRandomChampion();
        EnemyChamp.GetComponent<SpriteRenderer>().flipX = true;
        EnemyChamp.GetComponent<ChampionView>().enabled = false;
        if(EnemyChamp.GetComponent<ChampionView>().ShieldRange)
        {
            EnemyChamp.GetComponent<ChampionView>().ShieldRange.SetActive(false);
        }
        EnemyChamp.transform.position = EnemyPos.position;
        // Spawns this round's own champion. Attack and defence training show a random champion
        // each round, and exp training (Sub 0) shows the trained champion. Change training shows
        // random candidates from GetChanged on rounds 0 and 1 and the resulting AfterStat on round
        // 2, the last of three.
        ProgressChamp Attack = (order) =>
        {
            if(MyChamp)
            {
                Destroy(MyChamp);
            }
            if (Index < 2)
            {
                MyChamp = SpawnRandomChampion();
            }
            else if(Sub == 0)
            {
                MyChamp = SpawnChampion(TrainingResult.PreStat);
            }
            else if(order == 2)
            {
                MyChamp = SpawnChampion(TrainingResult.AfterStat);
            }
            else
            {
                MyChamp = SpawnChampion(GetChanged(Sub - 1));
            }
            MyChamp.transform.position = MyPos.position;
            MyChamp.GetComponent<ChampionView>().enabled = false;
            if (MyChamp.GetComponent<ChampionView>().ShieldRange)
            {
                MyChamp.GetComponent<ChampionView>().ShieldRange.SetActive(false);
            }
            return MyChamp;
        };
        ProgressChamp Defence = (idx) => EnemyChamp;
        // For defence training the roles swap: the enemy attacks and the athlete's champion takes
        // the hit.
        if (Index != 1)
        {
            StartCoroutine(AniRoutine(Attack, Defence, 3f));
        }
        else
        {
            StartCoroutine(AniRoutine(Defence, Attack, 3f));
        }
        Coach.GetComponent<Animator>().SetBool("Blame", true);
        // Runs for three seconds alongside AniRoutine, which was started but not awaited.
        yield return UIAnimations.Ease(0, Gauge.sizeDelta.x, EasingFunction.Ease.Linear, 3f, (w) => Bar.sizeDelta = new Vector2(w, Bar.sizeDelta.y));
        Coach.GetComponent<Animator>().SetBool("Blame", false);
        // Sub 0 covers attack, defence and champion exp training; any other Sub is a champion
        // change.
        if(Sub == 0)
        {
            yield return DoneStatRoutine();
        }
        else
        {
            yield return DoneChangeRoutine();
        }
        // Only from here on can Close run.
        Done.interactable = true;
        GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
    }

    IEnumerator DoneStatRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        string stat = "";
        Progress.SetActive(false);
        StatDone.SetActive(true);
        StatGetResult.gameObject.SetActive(false);
        StatGreat.SetActive(false);
        if (Index == 0)
        {
            StatName.text = "athlete.stat.attack";
            StatAttack.SetActive(true);
            StatDefence.SetActive(false);
            StatChampion.SetActive(false);
            stat = I18n.Info.Table.Get("athlete.stat.attack");
        }
        else if(Index == 1)
        {
            StatName.text = "athlete.stat.defence";
            StatAttack.SetActive(false);
            StatDefence.SetActive(true);
            StatChampion.SetActive(false);
            stat = I18n.Info.Table.Get("athlete.stat.defence");
        }
        else
        {
            StatName.text = "champion." + TrainingResult.PreStat.ToEnLower();
            StatAttack.SetActive(false);
            StatDefence.SetActive(false);
            StatChampion.SetActive(true);
            var info = Config.GetEntityViewInfo(TrainingResult.PreStat);
            StatChampion.GetComponent<Image>().sprite = info.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
            stat = I18n.Info.Table.Get("champion." + TrainingResult.PreStat.ToEnLower());
        }
        // Exp and value are combined into one progress scale where each whole unit is one value
        // level. Example: PreValue 10, PreExp 0.6, AfterValue 11, AfterExp 0.2 gives endExp 1.2,
        // so the gauge animates a gain of 0.6 and crosses one level.
        float startExp = TrainingResult.PreExp;
        float endExp = TrainingResult.AfterExp + (TrainingResult.AfterValue - TrainingResult.PreValue);
        RenderStat(0f);
        yield return new WaitForSeconds(0.5f);
        StatGetResult.gameObject.SetActive(true);
        // The message depends on whether the training raised the integer value or only added exp.
        if (TrainingResult.PreValue < TrainingResult.AfterValue)
        {
            StatGetResult.text = "weekly.stat.done.value";
        }
        else
        {
            StatGetResult.text = "weekly.stat.done.exp";
        }
        StatGetResult.SetBuildParam(new Dictionary<string, string>() { { "stat", stat }, { "name", Info.Name } });
        yield return UIAnimations.Ease(0, endExp - startExp, EasingFunction.Ease.EaseOutExpo, 1.2f, (v) => RenderStat(v));
        if (TrainingResult.SuperSuccess)
        {
            StatGetResult.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            Athlete.GetComponent<Animator>().SetBool("Great", true);
            SuperEffect.SetActive(true);
            StartCoroutine(GreatSuccessRoutine(StatGreat, 1.2f));
            // Continues from the first gain up to the super result on the same scale: SuperExp +
            // (SuperValue - PreValue) - PreExp.
            yield return UIAnimations.Ease(endExp - startExp, TrainingResult.SuperExp + (TrainingResult.SuperValue - TrainingResult.PreValue) - startExp, EasingFunction.Ease.EaseOutExpo, 1.2f, (v) => RenderStat(v));
            Athlete.GetComponent<Animator>().SetBool("Great", false);
            SuperEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Pops the great-success badge in by easing its scale from 0 to 1 with an elastic overshoot.
    /// It is started without waiting, so it overlaps the value animation.
    /// </summary>
    IEnumerator GreatSuccessRoutine(GameObject target, float time)
    {
        target.SetActive(true);
        target.transform.localScale = new Vector3(1, 1, 1);
        yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.EaseOutElastic, time, (s) => target.transform.localScale = new Vector3(s, s, s));
    }

    /// <summary>
    /// Draws the gauge for a gain of addedRatio over PreExp. Below one level, green shows the old
    /// PreExp and yellow shows the gain after it. Past one level the value turns yellow, green is
    /// dropped, and yellow shows only the fraction into the new level. Example with PreValue 10 and
    /// PreExp 0.6: addedRatio 0.3 shows 10 with green at 0.6 and yellow at 0.3 of the width.
    /// addedRatio 0.6 gives ratio 1.2, shows 11, and draws a yellow bar of 0.2 from the left edge.
    /// </summary>
    void RenderStat(float addedRatio)
    {
        float ratio = TrainingResult.PreExp + addedRatio;
        StatUp.SetActive(ratio > 1);
        StatValue.text = $"{Mathf.FloorToInt(TrainingResult.PreValue + ratio)}";
        float restore = TrainingResult.PreExp;
        if (ratio > 1)
        {
            StatValue.color = Layout.GetColor("MainSelectedYellow");
            restore = 0;
            ratio -= Mathf.FloorToInt(ratio);
        }
        else
        {
            StatValue.color = Layout.GetColor("White");
        }
        var width = StatDoneBG.rect.width;
        StatGreenGauge.sizeDelta = new Vector2(width * Mathf.Min(restore, ratio), StatGreenGauge.sizeDelta.y);
        StatYellowGauge.sizeDelta = new Vector2(width * Mathf.Max(ratio - restore, 0), StatYellowGauge.sizeDelta.y);
        StatYellowGauge.anchoredPosition = new Vector2(width * Mathf.Min(restore, ratio), StatYellowGauge.anchoredPosition.y);
    }

    /// <summary>
    /// Shows the old and new champions with their exp values. On a super success it then counts the
    /// new value up to SuperValue, rounded to whole numbers.
    /// </summary>
    IEnumerator DoneChangeRoutine()
    {
        yield return new WaitForSeconds(0.3f);
        Progress.SetActive(false);
        ChangeDone.SetActive(true);
        ChangeGreat.SetActive(false);
        ChangeResult.gameObject.SetActive(true);
        Pre.sprite = Config.GetEntityViewInfo(TrainingResult.PreStat).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        After.sprite = Config.GetEntityViewInfo(TrainingResult.AfterStat).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        ChangePreName.text = "champion." + TrainingResult.PreStat.ToEnLower();
        ChangePreValue.text = $"{TrainingResult.PreValue}";
        ChangeAfterName.text = "champion." + TrainingResult.AfterStat.ToEnLower();
        ChangeAfterValue.text = $"{TrainingResult.AfterValue}";
        ChangeResult.SetBuildParam(new Dictionary<string, string>() { { "champion", "champion." + TrainingResult.AfterStat.ToEnLower() }, { "name", Info.Name } });
        yield return new WaitForSeconds(1.1f);
        if (TrainingResult.SuperSuccess)
        {
            ChangeResult.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            Athlete.GetComponent<Animator>().SetBool("Great", true);
            SuperEffect.SetActive(true);
            StartCoroutine(GreatSuccessRoutine(ChangeGreat, 1.2f));
            yield return UIAnimations.Ease(TrainingResult.AfterValue, TrainingResult.SuperValue, EasingFunction.Ease.EaseOutExpo, 1.2f, (v) => ChangeAfterValue.text = $"{Mathf.RoundToInt(v)}");
            Athlete.GetComponent<Animator>().SetBool("Great", false);
            SuperEffect.SetActive(false);
        }
    }
}
