/*
 * Draws one combatant's screen overlay: health, shield and poison bars, name, cooldown bar and
 * ultimate icon. Init subscribes handlers for one ID on the GameView, and events then drive shared
 * HP, shield, poison and position state. Each change redraws the bars through BuildHP. Move keeps
 * the overlay under the unit and stores LastPos, which the HP popups reuse. LateUpdate flushes the
 * heals and damage summed during a frame as at most one popup of each kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using Syvovan;

public class MatchChampion : MonoBehaviour {
    [SerializeField]
    public Text Name;

    [SerializeField]
    public Image Gauge;

    [SerializeField]
    public Image Shield;

    [SerializeField]
    public Image PoisonGauge;

    [SerializeField]
    public Image Back;

    [SerializeField]
    public Image Cooltime;

    [SerializeField]
    public Image UltIcon;

    [SerializeField]
    public Image UltBG;

    [SerializeField]
    public Sprite MyFront;

    [SerializeField]
    public Sprite EnemyFront;

    [SerializeField]
    public Sprite MyBack;

    [SerializeField]
    public Sprite EnemyBack;

    [SerializeField]
    public Sprite UltOn;

    [SerializeField]
    public Sprite UltOff;

    [SerializeField]
    public GameObject Data;

    [SerializeField]
    public GameObject HpDeltaValue;
    
    [SerializeField]
    public float Width = 29;
    [SerializeField]
    public float CoolWidth = 29;

    protected GameView View;

    private int ID;

    private int NowHp;
    private int MaxHp;
    private int NowShield;
    private int NowPoison;

    private bool IsMine;

    private Vector2Int LastPos;

    private ChampionInfo Info;

    /// <summary>
    /// Must run before any events arrive, since every handler relies on View and ID set here. It
    /// also chooses the own-side or enemy sprites.
    /// </summary>
    public virtual void Init(GameView view, int id, ChampionInfo info, string name, bool isMine) {
        Data.SetActive(true);
        Info = info;
        if (isMine) {
            Gauge.sprite = MyFront;
            Back.sprite = MyBack;
        } else {
            Gauge.sprite = EnemyFront;
            Back.sprite = EnemyBack;
        }
        IsMine = isMine;
        View = view;
        ID = id;
        Name.text = name;

        View.Subscribe<TargetableSpawnEvent>(ID, OnSpawn);
        View.Subscribe<ActionEvent>(ID, OnAction);
        View.Subscribe<MoveEvent>(ID, OnMove);
        View.Subscribe<DeathEvent>(ID, OnDeath);
        View.Subscribe<RespawnEvent>(ID, OnRespawn);
        View.Subscribe<HpEvent>(ID, OnHpDelta);
        View.Subscribe<SetActiveEvent>(ID, HandleSetActive);
        View.Subscribe<TeleportEvent>(ID, OnTeleport);
        View.Subscribe<AddShieldEvent>(ID, OnAddShield);
        View.Subscribe<RemoveShieldEvent>(ID, OnRemoveShield);
        View.Subscribe<StartBuffEvent>(ID, OnStartBuff);
        View.Subscribe<EndBuffEvent>(ID, OnEndBuff);
        View.Subscribe<ChangeMaxHpEvent>(ID, OnChangeMaxHp);
        View.Subscribe<AddPoisonEvent>(ID, OnAddPoison);
        View.Subscribe<PoisonDamageEvent>(ID, OnPoisonDamage);
        View.Subscribe<UltApplyEvent>(ID, OnUltApply);
        // With no info, for example the coffin overlay, no initial cooldown fill is started.
        if (info != null) {
            var size = info.GetAction("Skill");
            var patch = Store.Global.Get<ChampionPatch>(0)
                .GetPatch(info.Name);

            if (size != null) {
                // Frames are converted to seconds: Delay 10 and EndFrame 20 at a FrameSec of 1/60
                // gives a 0.5 s fill.
                StartCoroutine(CoolRoutine(View.FrameSec * (size.Delay + size.EndFrame)));
            }
        }

        // Each optional extra view is initialised only if that component sits on the same object.
        GhostView GhostView = GetComponent<GhostView>();
        if (GhostView)
            GhostView.Init(View, ID);

        VampireView VampireView = GetComponent<VampireView>();
        if (VampireView)
            VampireView.Init(View, ID);

        ShadowmancerView ShadowmancerView = GetComponent<ShadowmancerView>();
        if (ShadowmancerView)
            ShadowmancerView.Init(View, ID);

        ExorcistView ExorcistView = GetComponent<ExorcistView>();
        if (ExorcistView)
            ExorcistView.Init(View, ID);

        StackView StackView = GetComponent<StackView>();
        if (StackView)
            StackView.Init(View, ID);
    }

    private void OnUltApply(UltApplyEvent e)
    {
        if (IsMine)
            return;

        // Only enemy ultimates are counted on the shared handler; the local side's are ignored.
        View.Handler.EnemyUltOn++;
    }

    private void OnPoisonDamage(PoisonDamageEvent e)
    {
        // Unity's overloaded bool check is false once this component is destroyed, so the handler
        // does nothing if it outlives the overlay.
        if (!this)
            return;

        RectTransform canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        // The popup is anchored 10 right and 35 up from the last grid position. The viewport point
        // is then shifted to canvas-centred coordinates: viewport (0.5, 0.5) maps to (0, 0), and
        // (1, 1) on a 1920×1080 canvas maps to (960, 540).
        Vector3 worldPos = View.transform.position + new Vector3(LastPos.x, LastPos.y);
        worldPos.x += 10;
        worldPos.y += 35;
        Vector2 viewport = Camera.main.WorldToViewportPoint(worldPos);
        Vector2 rectPos = new Vector2(viewport.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            viewport.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);

        var go = Instantiate(HpDeltaValue);
        go.transform.SetParent(transform.parent);
        go.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
        go.GetComponent<HPDeltaValue>().Init(-e.Damage, rectPos, true, false);

        // Poison already counted on the bar is removed as it turns into damage; the HP loss itself
        // arrives separately.
        NowPoison -= e.Damage;
        BuildHP();
    }

    private void OnAddPoison(AddPoisonEvent context)
    {
        NowPoison += context.Value;
        BuildHP();
    }

    private void HandleSetActive(SetActiveEvent e)
    {
        Data.SetActive(e.Active);
    }

    private void OnChangeMaxHp(ChangeMaxHpEvent e)
    {
        // Replaces all four values at once instead of adjusting them, so the bars are rebuilt from
        // the authoritative totals.
        MaxHp = e.MaxHp;
        NowHp = e.Hp;
        NowShield = e.Shield;
        NowPoison = e.Poison;
        BuildHP();
    }

    private void OnEndBuff(EndBuffEvent e)
    {
        if (e.Name == "Ult")
        {
            // Re-places the overlay from the stored grid position when the Ult buff ends.
            Move(LastPos);
        }
    }

    private void OnStartBuff(StartBuffEvent e)
    {
        if (e.Name == "Ult")
        {
            Move(LastPos);
        }
    }

    protected virtual void OnAction(ActionEvent context)
    {
        if (context.Name == "Skill")
        {
            StartCoroutine(CoolRoutine(View.FrameSec * (context.Cooltime + context.Length)));
        }
        if (context.Name == "Ult")
        {
            // Clown actions leave the ultimate icon unchanged; Vampire lights it on use, every
            // other fighter greys it out (the coffin's overlay has no champion info).
            if (Info?.Name == "Clown")
                return;

            if (Info?.Name == "Vampire")
            {
                UltIcon.GetComponent<UIEffect>().effectMode = EffectMode.None;
                UltBG.sprite = UltOn;
            } else
            {
                SetUltOff();
            }
        }
    }

    protected void SetUltOff()
    {
        UltBG.sprite = UltOff;
        UltIcon.GetComponent<UIEffect>().effectMode = EffectMode.Grayscale;
    }

    private void OnAddShield(AddShieldEvent context)
    {
        NowShield += context.Value;
        BuildHP();
    }

    private void OnRemoveShield(RemoveShieldEvent context)
    {
        NowShield -= context.Value;
        BuildHP();
    }

    /// <summary>
    /// Stores the grid position for later popups. The overlay is placed 30 units below the unit's
    /// world point, using the same viewport-to-canvas mapping as the popups.
    /// </summary>
    private void Move(Vector2Int position)
    {
        LastPos = position;
        RectTransform canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        var worldPos = View.transform.position + new Vector3(position.x, position.y);
        worldPos.y -= 30;
        Vector2 viewport = Camera.main.WorldToViewportPoint(worldPos);
        Vector2 rectPos = new Vector2(viewport.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            viewport.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);

        gameObject.GetComponent<RectTransform>().anchoredPosition = rectPos;
    }

    private void OnSpawn(TargetableSpawnEvent e)
    {
        // A spawn resets HP to full and clears shield, but leaves poison unchanged.
        NowHp = e.MaxHp;
        MaxHp = e.MaxHp;
        NowShield = 0;

        if (UltBG) {
            // Champions always take the icon from their ChampionInfo; other spawns do so only if
            // their info is a ChampionInfo.
            if (e.IsChampion || (!e.IsChampion && e.Info is ChampionInfo))
            {
                UltIcon.sprite = (e.Info as ChampionInfo).Attribute.UltIcon;
            }
            // The ultimate starts lit for linked champions and for non-champions with
            // ChampionInfo. Vampire is greyed even then, and is lit later by its Ult action.
            if ((e.IsChampion && e.LinkState != LinkType.NotUltLink) || (!e.IsChampion && e.Info is ChampionInfo))
            {

                UltIcon.GetComponent<UIEffect>().effectMode = EffectMode.None;
                UltBG.sprite = UltOn;
                if (e.Info.Name == "Vampire")
                {
                    SetUltOff();
                }
            } else
            {
                SetUltOff();
            }
        }
        BuildHP();
        Move(e.Position);
    }

    private void OnTeleport(TeleportEvent e) {
        Move(e.Next);
    }

    private void OnMove(MoveEvent e) {
        Move(e.Next);
    }

    private void OnDeath(DeathEvent e) {
        Data.SetActive(false);
    }

    private void OnRespawn(RespawnEvent e) {
        // Values reset at once, but the bars reappear only after the 0.3 s delay in the routine
        // below.
        NowHp = MaxHp;
        NowShield = 0;
        NowPoison = 0;
        StartCoroutine(OnRespawnRoutine(e));
    }

    private IEnumerator OnRespawnRoutine(RespawnEvent e) {
        yield return new WaitForSeconds(0.3f);
        Data.SetActive(true);
        BuildHP();
        Move(e.Position);
    }

    /// <summary>
    /// Grows the cooldown bar linearly from 0 to CoolWidth. For time 2, it is half width after 1 s,
    /// and the last frame clamps the value to full width.
    /// </summary>
    private IEnumerator CoolRoutine(float time) {
        float t = 0;
        while (t <= time) {
            t += Time.deltaTime;
            var normalized = Mathf.Min(1, t / time);
            RectTransform _rect = Cooltime.GetComponent<RectTransform>();
            _rect.sizeDelta = new Vector2(CoolWidth * normalized, _rect.sizeDelta.y);
            yield return null;
        }
    }
    private void SpawnHPEffect(int delta, bool ignoreDefence)
    {
        RectTransform canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        Vector3 worldPos = View.transform.position + new Vector3(LastPos.x, LastPos.y);
        worldPos.x += 10;
        worldPos.y += 35;
        Vector2 viewport = Camera.main.WorldToViewportPoint(worldPos);
        Vector2 rectPos = new Vector2(viewport.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            viewport.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);

        var go = Instantiate(HpDeltaValue);
        go.transform.SetParent(transform.parent);
        go.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
        go.GetComponent<HPDeltaValue>().Init(delta, rectPos, false, ignoreDefence);
    }

    /// <summary>
    /// Per-frame sums that let several hits landing in one frame show as a single popup.
    /// </summary>
    int HealOnFrame = 0, DamageOnFrame = 0;

    private void LateUpdate()
    {
        // Frames with nothing summed skip the popup work.
        if (HealOnFrame == 0 && DamageOnFrame == 0)
            return;

        if (HealOnFrame != 0) {
            SpawnHPEffect(HealOnFrame, false);
        }
        if (DamageOnFrame != 0) {
            SpawnHPEffect(DamageOnFrame, false);
        }
        
        HealOnFrame = 0;
        DamageOnFrame = 0;
    }

    /// <summary>
    /// Positive deltas add to the heal sum. Negative deltas either add to the damage sum or, when
    /// defence is ignored, show their own popup at once. Both popups show the full damage before
    /// shield absorption.
    /// </summary>
    private void OnHpDelta(HpEvent e) {
        if (!this)
            return;

        if (e.Delta > 0) {
            HealOnFrame += e.Delta;
        }
        if (e.Delta < 0)
        {
            if (!e.IgnoreDefence)
            {
                DamageOnFrame += e.Delta;
            }
            else
            {
                SpawnHPEffect(e.Delta, true);
            }
            // Shield absorbs first, and the event's Delta is rewritten to the remainder. With
            // shield 5 and Delta −8, shield becomes 0 and HP drops by 3.
            var min = Mathf.Min(NowShield, -e.Delta);
            NowShield -= min;
            e.Delta += min;
        }
        NowHp += e.Delta;

        BuildHP();
    }

    private void BuildHP() {
        // Poison is drawn as the part of current HP it will consume, so it is capped at NowHp.
        var min = Mathf.Min(NowPoison, NowHp);
        if (min < 0)
            Debug.LogWarning("negative poison");

        var alive = NowHp - min;
        // The scale widens when HP plus shield exceeds MaxHp, so all three bars fit within Width.
        // For example, HP 80, poison 20, shield 30 and MaxHp 100 give max 110. With Width 29, the
        // gauge is about 15.8 wide, the poison bar is 5.3 wide starting at 16.8, and the shield
        // bar is 7.9 wide starting at 22.1.
        var max = Mathf.Max(MaxHp, NowHp + NowShield);
        RectTransform _rect = Gauge.GetComponent<RectTransform>();
        RectTransform _poisonRect = PoisonGauge.GetComponent<RectTransform>();
        RectTransform _shieldRect = Shield.GetComponent<RectTransform>();

        _rect.sizeDelta = new Vector2(alive / (float)max * Width, _rect.sizeDelta.y);
        _poisonRect.anchoredPosition = new Vector2(alive / (float)max * Width + 1, _poisonRect.anchoredPosition.y);
        _poisonRect.sizeDelta = new Vector2(min / (float)max * Width, _poisonRect.sizeDelta.y);
        _shieldRect.anchoredPosition = new Vector2(NowHp / (float)max * Width + 1, _shieldRect.anchoredPosition.y);
        _shieldRect.sizeDelta = new Vector2(NowShield / (float)max * Width, _shieldRect.sizeDelta.y);
    }
}
