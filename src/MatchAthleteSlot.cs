/*
 * Drives one athlete's row on the match screen. Init binds an Athlete and resets the row's
 * PropertyCheckData, InitInfo binds the game view and champion and slides the face in, and
 * InitMatch then subscribes to the view's death, max-HP and stat events for that ID. Each frame
 * Update refreshes the check data from the MatchHandler and teammates and passes adjusted attack
 * and defence to the brief. TurnLarge and TurnSmall widen or restore the row for the active turn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MatchAthleteSlot : MonoBehaviour
{
    public HairConfig HairConfig;
    public GameObject Background, TurnBackground;
    public Image ChampFace;
    public GameObject Athlete;
    public readonly List<GameObject> PropertySlots = new List<GameObject>();
    public Config Config;
    public MatchHandler MatchHandler;
    public SwapHandler SwapHandler;
    public RectTransform Respawn;
    public GameObject DeathPrefab;
    public GameObject BanpickView;
    public Ver2.AthleteBrief Brief;

    public TeamType Team;
    public MatchStatPanel Stat;
    public MatchSwapCard SwapCard;
    public GameObject PropSlot;
    public RectTransform PropHover;

    [System.NonSerialized]
    protected Athlete Info;
    GameView View;
    /// <summary>
    /// Shared state read by property condition checks, filled partly by event handlers and partly
    /// by UpdatePropertyCheckData each frame.
    /// </summary>
    PropertyCheckData Data = new PropertyCheckData();

    public int ID;
    public string Champion;
    /// <summary>
    /// The countdown object from the latest death, kept so OnEndMatch can remove it early.
    /// </summary>
    GameObject Respawner;

    public Athlete GetInfo()
        => Info;
    
    public void OnEndMatch()
    {
        if (Respawner)
            Destroy(Respawner);
    }
    public void CloseMatch()
    {
        Stat.SetViewState(false);
    }
    public void Init(Athlete info)
    {
        // Collapses the row first so a rebind starts from the small layout.
        TurnSmall();
        Info = info;
        Data.Kill = 0;
        Data.MaxHp = 0;
        Data.Hp = 0;
        Data.IsLastSet = MatchHandler.IsLastSet;
        Data.Team = Team;
        Data.IsChange = MatchHandler.IsChange(Info);
        // Champ -1 marks no champion until InitInfo sets the index.
        Data.Champ = -1;
        Athlete.SetActive(true);
        ChampFace.gameObject.SetActive(true);
        var art = Athlete.GetComponent<RectTransform>();
        var crt = ChampFace.GetComponent<RectTransform>();
        // Starting layout: athlete at x 0 and champion face at 40; InitInfo later moves them to
        // -40 and 0.
        art.anchoredPosition = new Vector2(0, art.anchoredPosition.y);
        crt.anchoredPosition = new Vector2(40, crt.anchoredPosition.y);
        Brief.Init(info, Team);
        Stat.Init(info.ID);

        // Each experience slot is marked picked when a pick-bonus event names this athlete and
        // that slot's champion.
        var picks = MatchHandler.Events
            .OfType<GamePickBonusEvent>()
            .Where(e => e.Target == Info)
            .ToList();
        foreach (var slot in Brief.ExpSlots)
        {
            var champ = slot.GetComponent<Ver2.MemberChampSlot>().Champ;
            slot.GetComponent<Ver2.MemberChampSlot>().SetPick(picks.Find(e => e.Champ == champ) != null, Info.GetExp(champ));
        }

        // Old property slots are destroyed before new ones are built so repeated Init calls do not
        // stack entries.
        foreach (var slot in PropertySlots)
            Destroy(slot);
        PropertySlots.Clear();

        foreach (var prop in info.Properties)
        {
            var slot = Instantiate(PropSlot);
            slot.GetComponent<Ver2.MemberPropertySlot>().Init(prop);
            slot.transform.SetParent(PropHover, false);
            PropertySlots.Add(slot);
        }
    }
   
    public void ToggleStat()
    {
        if (!gameObject.activeSelf)
            return;

        Stat.SetViewState(!Stat.ViewState);
    }
    public void InitMatch()
    {
        // Uses the View stored by InitInfo, so InitInfo must run first.
        View.Subscribe<DeathEvent>(ID, OnDeath);
        View.Subscribe<ChangeMaxHpEvent>(ID, OnChangeMaxHp);
        View.Subscribe<MatchStatEvent>(ID, OnMatchStat);
        Stat.InitMatch(View);
        SwapCard.Hide();
    }

    private void OnMatchStat(MatchStatEvent context)
    {
        Data.Kill = context.Stat.Kill;
    }

    private void OnChangeMaxHp(ChangeMaxHpEvent context)
    {
        Data.MaxHp = context.MaxHp;
        Data.Hp = context.Hp;
    }

    private void UpdatePropertyCheckData()
    {
        // These fields are refreshed even with no athlete bound; only the teammate condition needs
        // Info.
        Data.IsInGame = View && View.IsPlay;
        Data.BlueScore = MatchHandler.BlueScore;
        Data.RedScore = MatchHandler.RedScore;
        Data.NeedWin = MatchHandler.WinMatch;
        Data.Frame = View ? View.NowFrame : 0;

        if (Info == null)
            return;

        // Teammates are this team's slots with a bound athlete, skipping this one by ID; Condition
        // sums every teammate property's condition effect against this row's data.
        var members = (Team == TeamType.Blue ? MatchHandler.BlueAthletes : MatchHandler.RedAthletes)
            .Select(slot => slot.GetInfo())
            .Where(a => a != null && a.ID != Info.ID)
            .ToList();
        
        Data.Condition = members.Sum(a => a.Properties.Sum(p => p.GetConditionEffect(Data)));
    }

    private void OnDeath(DeathEvent context)
    {
        Respawner = Instantiate(DeathPrefab);
        var time = View.RespawnTime();
        Respawner.GetComponent<DeathIndicator>().Init(Champion, time);
        Respawner.transform.SetParent(Respawn, false);
    }
    public void InitInfo(GameView game, int id, string name, bool anim)
    {
        View = game;
        ID = id;
        Champion = name;
        var view = Config.GetEntityViewInfo(name);
        Data.Champ = Config.Game.GetChampionIndex(name);
        ChampFace.sprite = view.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        // A pick-bonus event matching the athlete bound by Init and this champion makes the brief
        // select it with 5 instead of 0.
        var picked = MatchHandler.Events
            .Find(e => e is GamePickBonusEvent pick && pick.Target == Info && pick.Champ == name);
        
        Brief.SelectChamp(name, (picked == null) ? 0 : 5);

        SwapCard.Init(name);

        var art = Athlete.GetComponent<RectTransform>();
        var crt = ChampFace.GetComponent<RectTransform>();
        // Without animation the final layout is set at once; with it, x eases from 0 to 40 over
        // 0.3 s, moving the athlete from 0 to -40 and the face from 40 to 0.
        if (!anim)
        {
            art.anchoredPosition = new Vector2(-40, art.anchoredPosition.y);
            crt.anchoredPosition = new Vector2(0, crt.anchoredPosition.y);
            return;
        }
        StartCoroutine(UIAnimations.Ease(0, 40, EasingFunction.Ease.EaseOutExpo, 0.3f, x =>
        {
            art.anchoredPosition = new Vector2(-x, art.anchoredPosition.y);
            crt.anchoredPosition = new Vector2(40 - x, crt.anchoredPosition.y);
        }));
    }
    public virtual void OnClick()
    {
        SwapHandler.Select(this);
    }
    public void Select()
    {
        GetComponent<UIHover>().Focused = true;
    }
    public void Deselect()
    {
        GetComponent<UIHover>().Focused = false;
    }
    public void Swap(MatchAthleteSlot Slot)
    {
        View.Swap(this, Slot);
    }
    void Update()
    {
        if (GetComponent<Syvovan.UI.UIElement>().State == Syvovan.UI.UIState.Hover)
            SwapHandler.Hover(this);

        UpdatePropertyCheckData();

        // Uses the first stat-bonus event targeting this athlete; with none, attack and defence
        // adjustments are 0.
        var stat = MatchHandler.Events
            .OfType<GameStatBonusEvent>()
            .ToList()
            .Find(e => e.Target == Info);
        Brief.AdjustStat(Data, stat?.Attack ?? 0, stat?.Defence ?? 0);
    }
    public void TurnLarge()
    {
        // Already large, so nothing to do; this keeps a repeat call from restarting the slide.
        if (!Background.activeInHierarchy && TurnBackground.activeInHierarchy)
            return;

        Background.SetActive(false);
        TurnBackground.SetActive(true);
        GetComponent<UIHover>().Focused = true;

        // The shift equals the width gained by the turn background; with a left-edge pivot the row
        // moves the other way.
        var width = TurnBackground.GetComponent<RectTransform>().rect.width - Background.GetComponent<RectTransform>().rect.width;
        var rt = GetComponent<RectTransform>();
        if (rt.pivot.x == 0)
            width = -width;

        // Coroutines cannot start on an inactive object, so a hidden row jumps straight to its end
        // position.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UIAnimations.Ease(0, width, EasingFunction.Ease.EaseOutExpo, 0.3f, x =>
            {
                rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
            }));
        }
        else
            rt.anchoredPosition = new Vector2(width, rt.anchoredPosition.y);
    }
    public void TurnSmall()
    {
        if (Background.activeInHierarchy && !TurnBackground.activeInHierarchy)
            return;

        Background.SetActive(true);
        TurnBackground.SetActive(false);
        GetComponent<UIHover>().Focused = false;
        var rt = GetComponent<RectTransform>();

        if (gameObject.activeInHierarchy)
        {
            // Eases from the current x back to 0.
            StartCoroutine(UIAnimations.Ease(rt.anchoredPosition.x, 0, EasingFunction.Ease.EaseOutExpo, 0.3f, x =>
            {
                rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
            }));
        }
        else
            rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
    }
}
