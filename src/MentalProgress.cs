/*
 * Popup that runs one property training session and shows the properties before and after it. Open
 * records the athlete, the slot index and the current properties. OpenAfter resets the view and
 * requests new properties, either by calling MentalHandler directly or, in a networked game, by
 * sending a start packet whose reply is stored in the static AfterProperties. ProgressRoutine
 * waits for that list, plays a three-second gauge with floating effects and then fills the result
 * rows. It finally writes the new list to the athlete and enables Done, which Close requires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class MentalProgress : Ver2.PopupWindow
{
    public PropertyConfig Property;
    public Config    Config;
    public UILayoutConfig Layout;

    public RectTransform Gauge;
    public RectTransform Bar;

    public I18nLabel State;

    public Text Gold;
    public Button Done;

    public WeeklyPanel Panel;
    public GameObject Athlete;
    public GameObject Coach;
    public GameObject MentalCamera;

    public GameObject Progress;
    public GameObject Result;
    public RectTransform Face;
    public Sprite NormalFace;
    public Sprite PlayFace;

    public List<MentalProgressResult> Pres;
    public List<MentalProgressResult> Afters;

    public List<Vector2> EffectPos;
    public GameObject EffectPrefab;
    /// <summary>
    /// Training index: 0 to 2 targets one slot, and 3 changes all of them.
    /// </summary>
    int Idx;

    [System.NonSerialized]
    Athlete Info;

    readonly List<GameObject> Created = new List<GameObject>();
    /// <summary>
    /// Marks which effect positions have a running animation so EffectRoutine does not stack two
    /// effects on one spot; its size of 3 limits how many EffectPos entries can be used.
    /// </summary>
    bool[] UseState = new bool[3];

    List<AthleteProperty> PreProperties = null;
    /// <summary>
    /// Static because the static packet handler writes to it; null means the result has not arrived
    /// yet.
    /// </summary>
    static List<AthleteProperty> AfterProperties = null;
    public void Open(Athlete athlete, int idx)
    {
        Info = athlete;
        Idx = idx;
        // Keeps the list from before training. CreateProperties assigns a new list to the athlete
        // instead of editing this one, so this list still holds the old state.
        PreProperties = athlete.Properties;
        Open();
    }

    protected override void OpenAfter()
    {
        Face.GetComponent<Image>().sprite = NormalFace;
        // Removes the result effects left over from the previous session.
        foreach (var created in Created)
        {
            Destroy(created);
        }
        Created.Clear();

        State.SetBuildParam(new Dictionary<string, string>()
        {
            {  "name", Info.Name }
        });
        GetComponent<Ver2.AthleteBrief>().Init(Info);

        Update();

        // Done stays disabled until ProgressRoutine finishes, and this also blocks Close.
        Done.interactable = false;
        Bar.sizeDelta = new Vector2(0, Bar.sizeDelta.y);
        Progress.SetActive(true);
        Result.SetActive(false);

        // Cleared before the request so that a result from an earlier session cannot end the wait
        // at once.
        AfterProperties = null;
        CreateProperties();
        StartCoroutine(ProgressRoutine());
    }

    void CreateProperties()
    {
        // Without a networked game the result is computed locally and is ready before the routine
        // starts; otherwise it arrives later through OnPropertyTrainingResult.
        if (!NetworkConnectStateExt.IsInGame(NetworkHandler.Instance.State))
        {
            AfterProperties = MentalHandler.CreateProperties(Info, Idx);
        }
        else
        {
            NetworkHandler.Instance.SendToServer(
                new PropertyTrainingStartPacket()
                {
                    ID = Info.ID,
                    Index = Idx
                });
        }
    }

    [SubscribePacket]
    public static void OnPropertyTrainingResult(PropertyTrainingResultPacket packet)
    {
        AfterProperties = packet.Properties;
    }

    void Update()
    {
        var data = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
        Gold.text = string.Format("{0}", data.Gold);
    }

    /// <summary>
    /// Does nothing while Done is disabled. Closing turns the mental camera off and reopens the
    /// weekly panel.
    /// </summary>
    public override void Close()
    {
        if (!Done.IsInteractable())
        {
            return;
        }
        base.Close();
        MentalCamera.SetActive(false);
        Panel.Open();
    }

    public GameObject CreateEffect(int index, AthleteProperty property, bool ani)
    {
        var effect = GameObject.Instantiate(EffectPrefab);
        var pos = EffectPos[index];
        // Integer Random.Range excludes its upper bound, so each axis shifts by -2 to 2 units.
        pos.x += Random.Range(-2, 3);
        pos.y += Random.Range(-2, 3);
        effect.transform.SetParent(Face, false);
        effect.GetComponent<Ver2.MemberPropertySlot>().Init(property);
        effect.GetComponent<RectTransform>().anchoredPosition = pos;

        if (ani)
        {
            StartCoroutine(RunEffectAni(index, effect));
        }

        return effect;
    }

    IEnumerator RunEffectAni(int index, GameObject effect)
    {
        // Holds the position through the fade-in, a 0.5-second pause and the fade-out, about 0.9
        // seconds in total, then frees it and destroys the effect.
        UseState[index] = true;
        effect.GetComponent<CanvasGroup>().alpha = 0;

        yield return UIAnimations.Ease(0.0f, 1.0f, EasingFunction.Ease.EaseOutExpo,
            0.2f,
            (alpha) => effect.GetComponent<CanvasGroup>().alpha = alpha);
        yield return new WaitForSeconds(0.5f);
        yield return UIAnimations.Ease(1.0f, 0.0f, EasingFunction.Ease.EaseOutExpo,
            0.2f,
            (alpha) => effect.GetComponent<CanvasGroup>().alpha = alpha);
        UseState[index] = false;
        Destroy(effect);
    }

    IEnumerator EffectRoutine()
    {
        // Spawns effects every 0.35 to 0.5 seconds until the waits add up to 2.5 seconds, which
        // gives 5 to 8 effects.
        float t = 0f;
        while (t < 2.5f)
        {
            var index = Random.Range(0, EffectPos.Count);
            // Rerolls the position until it finds one that no running animation is using.
            while (UseState[index])
            {
                index = Random.Range(0, EffectPos.Count);
            }
            CreateEffect(index, Property.GetRandom(), true);
            float time = Random.Range(0.35f, 0.50f);
            t += time;
            yield return new WaitForSeconds(time);
        }
    }

    IEnumerator ProgressRoutine()
    {
        while(AfterProperties == null)
        {
            yield return null;
        }

        StartCoroutine(EffectRoutine());

        Athlete.GetComponent<Animator>().SetBool("MentalAthlete", true);
        Coach.GetComponent<Animator>().SetBool("MentalCoach", true);
        Face.GetComponent<Image>().sprite = PlayFace;
        // The bar's width grows linearly from 0 to the gauge's full width over three seconds while
        // the effects play.
        yield return UIAnimations.Ease(0.0f, Gauge.sizeDelta.x, EasingFunction.Ease.Linear,
            3.0f,
            (w) => Bar.sizeDelta = new Vector2(w, Bar.sizeDelta.y));
        Face.GetComponent<Image>().sprite = NormalFace;
        Coach.GetComponent<Animator>().SetBool("MentalCoach", false);
        Athlete.GetComponent<Animator>().SetBool("MentalAthlete", false);
        yield return new WaitForSeconds(0.6f);

        Progress.SetActive(false);
        Result.SetActive(true);

        int created = 0;
        // Compares the three slots, padding missing entries with AthleteNullProperty. Each slot
        // whose kind changed to a real property gets a static effect at positions 0, 1 and 2, in
        // order. For example, if only slot 2 changed, its effect uses position 0.
        for (int i = 0; i < 3; ++i)
        {
            var pre = (i < PreProperties.Count) ? PreProperties[i] : new AthleteNullProperty();
            var after = (i < AfterProperties.Count) ? AfterProperties[i] : new AthleteNullProperty();
            Pres[i].Init(pre, pre);
            Afters[i].Init(pre, after);
            if (pre.GetType() != after.GetType() &&
                !(after is AthleteNullProperty))
            {
                Created.Add(CreateEffect(created, after, false));
                ++created;
            }
        }
        // Copies the result onto the athlete shown here; when run without a networked game,
        // MentalHandler has already assigned an equal list.
        Info.Properties = new List<AthleteProperty>(AfterProperties);

        Done.interactable = true;
        GetComponent<UIElement>().TriggerFocus();
    }
}
