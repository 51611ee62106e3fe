/*
 * Turns simulation events for one named entity into animator parameters, sprite flips, spawned
 * effect objects, sounds, buff icons and an on-screen position. Init saves the default animator
 * controllers and the shadow offset, registers one handler per event type under the entity's name,
 * initializes child EntityViewComponents and creates an info UI element under a tagged canvas.
 * Position is held in GamePosition: spawn, move, teleport and respawn events write it, MoveRoutine
 * interpolates it, and LateUpdate copies it plus the airborne height to the transform. Animator
 * changes go through SetTrigger, SetFlag, SetFloat and SetInteger, which apply each change to the
 * main animator, EffectRunner and every sub animator, and do nothing once IsDead is set. Attached
 * effects are recorded in Effects so that end and remove events and OnDisable can find them again.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChampionView : EntityView
{
    // <=====Changing visual state=====>


    public Config Config;

    /// <summary>
    /// Seconds taken by the last non-Move action, found as its frame count times View.FrameSec; for
    /// example 30 frames at 0.05 s gives 1.5 s. With no View it returns the large value 9999.
    /// </summary>
    public float ActionPlayingTime => View == null ? 9999 : LastActionLength * View.FrameSec;

    /// <summary>
    /// Running airborne coroutine, kept so that a new knock-up can stop the previous one before
    /// starting.
    /// </summary>
    IEnumerator Airborne = null;
    /// <summary>
    /// Height added to the displayed y in LateUpdate; 0 means on the ground.
    /// </summary>
    float AirborneY = 0;
    /// <summary>
    /// Frame length of the last action whose name is not "Move"; Move actions leave it unchanged.
    /// </summary>
    int LastActionLength = 0;

    public GameObject Shadow;
    public Animator EffectRunner;
    public List<Animator> SubAnimators;
    public List<SpriteRenderer> SubSprites;
    /// <summary>
    /// Buffed and BuffedEffect are swapped in when the "Ult" buff starts; Default and DefaultEffect
    /// are captured in Init so that EndBuff and respawn can restore them.
    /// </summary>
    public RuntimeAnimatorController Buffed;
    [NonSerialized] public RuntimeAnimatorController Default;
    public RuntimeAnimatorController BuffedEffect;
    [NonSerialized] public RuntimeAnimatorController DefaultEffect;
    /// <summary>
    /// Rest local y of the shadow, captured in Init; LateUpdate offsets it by the airborne height.
    /// </summary>
    float ShadowYDelta = 0;
    /// <summary>
    /// Alternates 0 and 1 on each BaseAttack and is passed to the animators as "AttackIndex".
    /// </summary>
    int AttackIndex = 0;
    /// <summary>
    /// Set by HandleDeath only when an Animator exists; while true, every animator parameter write
    /// and every FlagEvent is ignored until HandleRespawn clears it.
    /// </summary>
    public bool IsDead = false;

    public GameObject ShieldRange;


    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view, e);


        // Captured before any StartBuff can swap controllers, so these are the originals that
        // EndBuff and HandleRespawn put back.
        Default = GetComponent<Animator>().runtimeAnimatorController;
        DefaultEffect = EffectRunner.runtimeAnimatorController;
        ShadowYDelta = Shadow.transform.localPosition.y;

        // Every handler is registered under the spawned entity's name. HandleRespawn is not
        // registered here; it is public and must be called from outside.
        View.Subscribe<TargetableSpawnEvent>(e.Name, HandleSpawn);
        View.Subscribe<StopEvent>(e.Name, HandleStop);
        View.Subscribe<MoveEvent>(e.Name, HandleMove);
        View.Subscribe<ActionEvent>(e.Name, HandleAction);
        View.Subscribe<AirborneEvent>(e.Name, HandleAirborne);
        View.Subscribe<HitEvent>(e.Name, HandleHit);
        View.Subscribe<DeathEvent>(e.Name, HandleDeath);
        View.Subscribe<EffectEvent>(e.Name, HandleEffect);
        View.Subscribe<EffectEndEvent>(e.Name, HandleEffectEnd);
        View.Subscribe<EffectRemoveEvent>(e.Name, HandleEffectRemove);
        View.Subscribe<PosEffectEvent>(e.Name, HandlePosEffect);
        View.Subscribe<DirEffectEvent>(e.Name, HandleDirEffect);
        View.Subscribe<TargetEffectEvent>(e.Name, HandleTargetEffect);
        View.Subscribe<TeleportEvent>(e.Name, HandleTeleport);
        View.Subscribe<FlagEvent>(e.Name, HandleFlag);
        View.Subscribe<TriggerEvent>(e.Name, HandleTrigger);
        View.Subscribe<StartBuffEvent>(e.Name, HandleStartBuff);
        View.Subscribe<EndBuffEvent>(e.Name, HandleEndBuff);
        View.Subscribe<CastEvent>(e.Name, HandleCast);
        View.Subscribe<FlashEvent>(e.Name, HandleFlash);
        View.Subscribe<BuffStateEvent>(e.Name, HandleBuffState);
        View.Subscribe<SetActiveEvent>(e.Name, HandleSetActive);
        View.Subscribe<CancelEvent>(e.Name, HandleCancel);


        // The canvas lookup comes before child components are initialized, but the missing-canvas
        // return comes after them, so children are initialized even when there is no info UI.
        GameObject Canvas = GameObject.FindGameObjectWithTag("ChampionInfoUI");
        foreach (EntityViewComponent ev in GetComponentsInChildren<EntityViewComponent>())
        {
            ev.Init(view, e);
        }
        if (Canvas == null)
        {
            return;
        }

        InfoInstance = Instantiate(InfoUI);
        InfoInstance.GetComponent<RectTransform>().SetParent(Canvas.GetComponent<RectTransform>(), false);

        // When the spawn data is an InfoSpawnData, the champion info is looked up by InfoName.
        // Otherwise the UI is set up from the TargetableSpawnData with no info.
        InfoSpawnData data = e as InfoSpawnData;
        TargetableSpawnData Targetabledata = e as TargetableSpawnData;
        if (data != null)
        {
            ChampionInfo Info = Store.Global.Config.GetEntityInfo<ChampionInfo>(data.InfoName);
            InfoInstance.GetComponent<MatchChampion>().Init(View, data.Name, Info, e.ViewName, View.PlayerTeam == data.Team);
            // The same _HSVAAdjust vector goes on the main sprite and on every sub sprite, so the
            // whole body is tinted alike.
            if (data.NecromancerUltSpawn)
            {
                GetComponent<SpriteRenderer>().material.SetVector("_HSVAAdjust", new Vector4(-1.3f, 0, 0, 0));
                foreach (SpriteRenderer s in SubSprites)
                {
                    s.material.SetVector("_HSVAAdjust", new Vector4(-1.3f, 0, 0, 0));
                }
            }
        }
        else
        {
            InfoInstance.GetComponent<MatchChampion>().Init(View, Targetabledata.Name, null, Targetabledata.ViewName, View.PlayerTeam == Targetabledata.Team);
        }

    }

    /// <summary>
    /// Clears the current action and stops only the sounds recorded under the cancel event's name;
    /// sounds under other keys keep playing.
    /// </summary>
    void HandleCancel(CancelEvent context)
    {
        LastAction = null;
        StopSound(context.Name);
    }

    /// <summary>
    /// A separate effect is parented to this object's parent at the current position plus the
    /// offset, so it stays where it spawned. An attached effect is parented to this object, follows
    /// it, and is the only kind added to Effects. DestroyAfter receives an absolute frame, e.Frame
    /// + e.Time; for example 120 + 30 gives frame 150.
    /// </summary>
    void HandleTargetEffect(TargetEffectEvent e)
    {
        GameObject prefab = View.Config.GetEffect(e.Type);
        if (prefab == null)
        {
            return;
        }
        GameObject effect = Instantiate(prefab);
        if (e.IsSeparate)
        {
            effect.transform.SetParent(transform.parent);
            effect.transform.localPosition = transform.localPosition + new Vector3(e.SpawnOffset.x, e.SpawnOffset.y, 0);
        }
        else
        {
            effect.transform.SetParent(transform);
            effect.transform.localPosition = new Vector3(e.SpawnOffset.x, e.SpawnOffset.y, 0);
        }
        DestroyAfter death = effect.GetComponent<DestroyAfter>();
        if (death)
        {
            death.Set(View, e.Frame + e.Time);
        }
        EffectView v = effect.GetComponent<EffectView>();
        if (v)
        {
            v.EffectName = e.Type;
            v.Casted = this;
            v.Target = View.GetChampionView(e.Target);
            if (v.UseFlip)
            {
                // The effect sprite is flipped when the cast point lies to the right of the
                // champion.
                effect.GetComponent<SpriteRenderer>().flipX = e.Casted.x > GamePosition.x;
            }
        }
        if (!e.IsSeparate) { Effects.Add((e.Type, effect)); }

    }
    /// <summary>
    /// Hides the body by giving its material transparent black rather than deactivating it, so
    /// coroutines and event handling continue.
    /// </summary>
    void HandleSetActive(SetActiveEvent e)
    {
        if (e.Active)
        {
            GetComponent<SpriteRenderer>().material.SetColor("_Color", Color.white);
        }
        else
        {
            GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(0, 0, 0, 0));
        }
    }

    /// <summary>
    /// Stat icons are keyed "&lt;Stat&gt;Buff" or "&lt;Stat&gt;Debuff", while timed icons are keyed
    /// by effect name. BuffIndex is the slot counter, and each BuffStateEvent resets it to 0.
    /// </summary>
    Dictionary<string, GameObject> BuffIcons = new Dictionary<string, GameObject>();
    Dictionary<string, GameObject> TimeBuffIcons = new Dictionary<string, GameObject>();
    int BuffIndex;
    /// <summary>
    /// An icon already present is moved to y = BuffIndex × 13, and a new one is placed at x =
    /// BuffIndex × 15; for slot 2 these give y 26 or x 30. When no prefab exists, the method
    /// returns before BuffIndex advances, so no slot is used.
    /// </summary>
    void AddBuffIcon(Dictionary<string, GameObject> buffSet, string buff)
    {

        if (buffSet.ContainsKey(buff))
        {
            buffSet[buff].transform.localPosition = new Vector3(0, BuffIndex * 13, 0);
        }
        else
        {
            var buffEffect = View.Config.GetEffect(buff);

            if (buffEffect == null)
            {
                return;
            }
            GameObject effect = Instantiate(buffEffect);

            effect.transform.SetParent(transform);
            effect.transform.localPosition = new Vector3(BuffIndex * 15, 0, 0);

            buffSet.Add(buff, effect);
        }
        BuffIndex++;



    }


    /// <summary>
    /// The sign of value picks the icon. Zero removes both icons; a positive value removes the
    /// debuff icon and shows the buff icon; a negative value does the reverse. For example, Defence
    /// -5 leaves only "DefenceDebuff".
    /// </summary>
    void HandleBuffIcon(string buff, int value)
    {
        string buffName = buff + "Buff";
        string debuffName = buff + "Debuff";
        if (value == 0)
        {
            if (BuffIcons.ContainsKey(buffName))
            {
                Destroy(BuffIcons[buffName]);
                BuffIcons.Remove(buffName);
            }
            if (BuffIcons.ContainsKey(debuffName))
            {
                Destroy(BuffIcons[debuffName]);
                BuffIcons.Remove(debuffName);
            }
        }
        else if (value > 0)
        {
            if (BuffIcons.ContainsKey(debuffName))
            {
                Destroy(BuffIcons[debuffName]);
                BuffIcons.Remove(debuffName);
            }
            AddBuffIcon(BuffIcons, buffName);

        }
        else
        {
            if (BuffIcons.ContainsKey(buffName))
            {
                Destroy(BuffIcons[buffName]);
                BuffIcons.Remove(buffName);
            }
            AddBuffIcon(BuffIcons, debuffName);

        }
    }


    void HandleBuffState(BuffStateEvent e)
    {
        // Slots are counted again from 0 on each event, so icons are laid out in the order of the
        // calls below.
        BuffIndex = 0;
        // Magic is used only when Attack is exactly 0; Attack 0 with Magic 3 shows "AttackBuff".
        HandleBuffIcon("Attack", e.Buff.Attack == 0 ? e.Buff.Magic : e.Buff.Attack);
        HandleBuffIcon("AttackSpeed", e.Buff.AttackSpeed);
        // Flat and multiplier move speed are summed, so +2 and -2 cancel out and no icon is shown.
        HandleBuffIcon("MoveSpeed", e.Buff.MoveSpeed + e.Buff.MoveSpeedMult);
        HandleBuffIcon("Defence", e.Buff.Defence);
        HandleBuffIcon("Healed", e.Buff.HealedMult);
        // ToList fixes the expired keys first, because removing from the dictionary while
        // enumerating Keys would throw.
        foreach (string expiredKey in TimeBuffIcons.Keys.Where(key => !e.TimeEffects.Contains(key)).ToList())
        {
            Destroy(TimeBuffIcons[expiredKey]);
            TimeBuffIcons.Remove(expiredKey);
        }
        // Timed effects are placed after the stat icons in event order. Icons that already exist
        // are only repositioned.
        foreach (string key in e.TimeEffects)
        {
            AddBuffIcon(TimeBuffIcons, key);
        }

    }



    /// <summary>
    /// Priority of the flash now running. A lower order cannot replace a running flash with a
    /// higher one, while an equal or higher order replaces it.
    /// </summary>
    int FlashOrder = -1;
    public void HandleFlash(FlashEvent context)
    {
        StartFlash(context.Order, context.Color, context.Duration, context.Ease, context.Amount);
    }



    IEnumerator FlashEffect = null;
    /// <summary>
    /// Does nothing when no flash is running; otherwise stops it and zeroes the main sprite's flash
    /// amount.
    /// </summary>
    public void StopFlash()
    {
        if (FlashEffect == null)
        {
            return;
        }
        StopCoroutine(FlashEffect);
        FlashEffect = null;
        GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);
    }
    public void StartFlash(int order, Color color, float duration, bool ease, float amount)
    {
        // An inactive object cannot start coroutines, so the flash is dropped.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (FlashEffect != null)
        {
            if (FlashOrder > order)
            {
                return;
            }
            StopCoroutine(FlashEffect);
            FlashEffect = null;
        }
        FlashOrder = order;


        // The amount is zeroed and the color set on the main sprite and every sub sprite before
        // the routine starts, so the new flash begins from no flash.
        GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);
        GetComponent<SpriteRenderer>().material.SetColor("_FlashColor", color);

        foreach (var s in SubSprites)
        {
            s.material.SetFloat("_FlashAmount", 0);
            s.material.SetColor("_FlashColor", color);
        }


        FlashEffect = FlashRoutine(duration, ease, amount);
        StartCoroutine(FlashEffect);
    }


    /// <summary>
    /// With easing, the amount rises from 0 to amount and then falls back to 0, each over duration
    /// with EaseOutExpo, on all sprites, for 2 × duration in total. Without easing, only the main
    /// sprite holds amount for duration. Clearing FlashEffect at the end lets a flash of any order
    /// start next.
    /// </summary>
    IEnumerator FlashRoutine(float duration, bool ease, float amount)
    {
        if (ease)
        {
            yield return UIAnimations.Ease(0, amount, EasingFunction.Ease.EaseOutExpo, duration,
                 v =>
                 {
                     GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", v);
                     foreach (var s in SubSprites)
                     {
                         s.material.SetFloat("_FlashAmount", v);
                     }
                 });
            yield return UIAnimations.Ease(amount, 0, EasingFunction.Ease.EaseOutExpo, duration,
                 v =>
                 {
                     GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", v);
                     foreach (var s in SubSprites)
                     {
                         s.material.SetFloat("_FlashAmount", v);
                     }
                 });
        }
        else
        {
            GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", amount);
            yield return new WaitForSeconds(duration);
            GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);
        }

        FlashEffect = null;

    }


    /// <summary>
    /// Destroys the first tracked effect of the given type; entries whose object is already gone
    /// are skipped. The return right after Remove is what keeps the foreach from continuing over a
    /// changed list.
    /// </summary>
    void HandleEffectRemove(EffectRemoveEvent e)
    {
        foreach ((string name, GameObject value) in Effects)
        {
            if (!value) { continue; }
            if (name == e.Type)
            {
                Destroy(value);
                Effects.Remove((name, value));
                return;
            }
        }
    }

    /// <summary>
    /// Instead of destroying the effect, this fires "End" on its animator and stops tracking it.
    /// Only living entries with an EffectView can match.
    /// </summary>
    void HandleEffectEnd(EffectEndEvent e)
    {
        foreach ((string name, GameObject value) in Effects)
        {
            if (!value) { continue; }
            if (!value.GetComponent<EffectView>()) { continue; }
            if (name == e.Type)
            {
                value.GetComponent<Animator>().SetTrigger("End");
                Effects.Remove((name, value));

                return;
            }
        }
    }

    /// <summary>
    /// Placed at e.Goal in the parent's space with worldPositionStays false, so it does not follow
    /// the champion.
    /// </summary>
    void HandlePosEffect(PosEffectEvent e)
    {
        GameObject prefab = View.Config.GetEffect(e.Type);
        if (prefab == null)
        {
            return;
        }
        GameObject effect = Instantiate(prefab);

        effect.transform.SetParent(transform.parent, false);
        effect.transform.localPosition = new Vector3(e.Goal.x, e.Goal.y, 0);
        DestroyAfter death = effect.GetComponent<DestroyAfter>();

        if (death)
        {
            death.Set(View, e.Frame + e.Time);
        }

        if (!e.IsSeparate) { Effects.Add((e.Type, effect)); }

    }

    /// <summary>
    /// Given this object's world position but no parent, then turned to face the goal from the
    /// champion's local position.
    /// </summary>
    void HandleDirEffect(DirEffectEvent e)
    {
        GameObject prefab = View.Config.GetEffect(e.Type);
        if (prefab == null)
        {
            return;
        }
        GameObject effect = Instantiate(prefab);
        effect.transform.position = transform.position;
        Rotate(effect.transform, transform.localPosition, new Vector3(e.Goal.x, e.Goal.y, 0));
        DestroyAfter death = effect.GetComponent<DestroyAfter>();

        if (death)
        {
            death.Set(View, e.Frame + e.Time);
        }

        if (!e.IsSeparate) { Effects.Add((e.Type, effect)); }

    }

    /// <summary>
    /// The angle is atan2 of the difference in degrees; from (0,0) to (0,5) it is 90. RotateTowards
    /// with a 360° step always reaches the target, so the result equals setting the rotation
    /// directly.
    /// </summary>
    void Rotate(Transform t, Vector3 from, Vector3 to)
    {
        Vector3 diff = to - from;
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        Quaternion quat = Quaternion.AngleAxis(angle, Vector3.forward);
        t.rotation = Quaternion.RotateTowards(t.rotation, quat, 360f);
    }

    /// <summary>
    /// Faces the cast position. When the x values are equal, both the facing and TargetDir stay
    /// unchanged.
    /// </summary>
    void HandleCast(CastEvent e)
    {
        if (e.Position.x < GamePosition.x)
        {
            SetFlipX(true);
            TargetDir = -1;
        }
        if (e.Position.x > GamePosition.x)
        {
            SetFlipX(false);
            TargetDir = 1;
        }
    }

    /// <summary>
    /// Ending "Ult" restores both controllers and scale 1. Ending "BardUlt" removes the outline and
    /// the ult effect, and for the Bard it also stops every sound.
    /// </summary>
    void HandleEndBuff(EndBuffEvent e)
    {
        if (e.Name == "Ult")
        {
            EffectRunner.runtimeAnimatorController = DefaultEffect;
            GetComponent<Animator>().runtimeAnimatorController = Default;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if (e.Name == "BardUlt")
        {
            GetComponent<SpriteRenderer>().material.SetFloat("_Outline", 0);
            if (BardUltEffect)
            {
                Destroy(BardUltEffect);
            }
            if (Info.ID == "Bard")
            {
                StopAllSound();
            }
        }

    }

    /// <summary>
    /// "Ult" swaps in the buffed controllers and doubles the Berserker's scale. "BardUlt" turns on
    /// the outline and attaches the effect at this object's origin, unless no prefab exists.
    /// </summary>
    void HandleStartBuff(StartBuffEvent e)
    {
        if (e.Name == "Ult")
        {
            GetComponent<Animator>().runtimeAnimatorController = Buffed;
            EffectRunner.runtimeAnimatorController = BuffedEffect;
            if (Info.ID == "Berserker")
            {
                transform.localScale = new Vector3(2f, 2f, 2f);
            }
        }
        if (e.Name == "BardUlt")
        {
            GetComponent<SpriteRenderer>().material.SetFloat("_Outline", 1);
            GameObject prefab = View.Config.GetEffect(e.Name);
            if (prefab == null)
            {
                return;
            }
            BardUltEffect = Instantiate(prefab);
            BardUltEffect.transform.SetParent(transform, false);
            BardUltEffect.transform.localPosition = Vector3.zero;
        }
    }
    /// <summary>
    /// The trigger is sent even when the object is inactive. The sound plays only while active,
    /// since it needs a coroutine, and is recorded under its audio name for StopSound.
    /// </summary>
    void HandleTrigger(TriggerEvent e)
    {
        SetTrigger(e.Trigger);
        if (gameObject.activeSelf == false)
        {
            return;
        }
        SfxInfo clip = this.Config.GetClip(e.Audio);
        if (clip != null)
        {
            IEnumerator PlayHandle = clip.Play(GetComponent<AudioSource>());
            StartCoroutine(PlayHandle);
            PlayingSound.Add((e.Audio, PlayHandle));
        }

    }

    /// <summary>
    /// The info UI lives under the canvas rather than under this object, so it has to be destroyed
    /// explicitly.
    /// </summary>
    void OnDestroy()
    {
        if (InfoInstance)
        {
            Destroy(InfoInstance);
        }
    }

    /// <summary>
    /// Flags are dropped once dead; SetFlag checks IsDead as well.
    /// </summary>
    void HandleFlag(FlagEvent e)
    {
        if (IsDead)
        {
            return;
        }
        SetFlag(e.Flag, e.Value);


    }



    /// <summary>
    /// Name and frame of the current action. Cancel and hit events clear the name.
    /// </summary>
    public string LastAction;
    public int LastActionFrame;
    void HandleAction(ActionEvent e)
    {
        // The sound is recorded under the action name, so a CancelEvent with that name stops it.
        SfxInfo clip = this.Config.GetClip(e.Sound);
        LastAction = e.Name;
        LastActionFrame = e.Frame;

        if (clip != null)
        {
            IEnumerator PlayHandle = clip.Play(GetComponent<AudioSource>());
            StartCoroutine(PlayHandle);
            PlayingSound.Add((e.Name, PlayHandle));
        }
        if (e.Name != "Move")
        {
            LastActionLength = e.Length;
        }



        // MoveParam is 1 for Move and -1 for any other action.
        if (e.Name != "Move")
        {
            SetFloat("MoveParam", -1);
        }
        else
        {
            SetFloat("MoveParam", 1);
        }


        if (e.Name == "BaseAttack")
        {
            // Toggles 0, 1, 0, …; the first BaseAttack sends 1.
            AttackIndex = (AttackIndex + 1) % 2;

            if (e.Target.x < GamePosition.x)
            {
                SetFlipX(true);
            }
            if (e.Target.x > GamePosition.x)
            {
                SetFlipX(false);
            }
            // This early return also skips the TargetDir update at the end of the method.
            if (!GetComponent<Animator>())
            {
                return;
            }
            SetInteger("AttackIndex", AttackIndex);
            SetTrigger("Attack");
        }

        if (e.Name == "Skill")
        {
            if (e.Target.x < GamePosition.x)
            {
                SetFlipX(true);
            }
            if (e.Target.x > GamePosition.x)
            {
                SetFlipX(false);
            }
            SetTrigger("Skill");
        }

        if (e.Name == "Ult")
        {
            if (e.Target.x < GamePosition.x)
            {
                SetFlipX(true);
            }
            if (e.Target.x > GamePosition.x)
            {
                SetFlipX(false);
            }
            if (Info.ID == "Ninja")
            {
                SetFlipX(false);
            }
            // Animator triggers stay set until consumed, so a leftover UltEnd is cleared before
            // the new Ult starts.
            ResetTrigger("UltEnd");
            SetTrigger("Ult");

            if (ShieldRange)
            {
                ShieldRange.SetActive(false);
            }

            // For these IDs, UltEnd is fired 0.3 s before the action ends; 40 frames at 0.05 s
            // gives 1.7 s. The same coroutine shows ShieldRange again, which was hidden just
            // above.
            if (Info.ID == "Archer" || Info.ID == "ShieldBearer" || Info.ID == "IceMage" || Info.ID == "Bard" || Info.ID == "Gunner")
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(TriggerAfter("UltEnd", e.Length * View.FrameSec - 0.3f));

                }

            }

        }
        // TargetDir follows the flip applied above: -1 when flipped, 1 otherwise.
        if (e.Name != "Move")
        {
            TargetDir = GetComponent<SpriteRenderer>().flipX ? -1 : 1;
        }

    }
    /// <summary>
    /// Not stored anywhere, so new actions, moves or death do not stop it.
    /// </summary>
    IEnumerator TriggerAfter(string name, float sec)
    {
        yield return new WaitForSeconds(sec);
        SetTrigger(name);
        if (ShieldRange)
        {
            ShieldRange.SetActive(true);
        }
    }

    /// <summary>
    /// Stops any running interpolation so that it cannot overwrite the jump. RunningMove keeps its
    /// old reference.
    /// </summary>
    void HandleTeleport(TeleportEvent e)
    {
        if (RunningMove != null)
        {
            StopCoroutine(RunningMove);
        }
        GamePosition = new Vector3(e.Next.x, e.Next.y, 0);
    }


    /// <summary>
    /// The position is always set. The spawn effect appears only for champions, at the spawn point
    /// in the parent's space.
    /// </summary>
    void HandleSpawn(TargetableSpawnEvent e)
    {
        GamePosition = new Vector3(e.Position.x, e.Position.y, 0);
        if (!e.IsChampion)
        {
            return;
        }
        GameObject effect = Instantiate(View.Config.GetEffect("SpawnEffect"));
        effect.transform.SetParent(transform.parent);
        effect.transform.localPosition = new Vector3(e.Position.x, e.Position.y, 0);
    }

    void HandleStop(StopEvent e)
    {
        SetFlag("Move", false);
    }


    /// <summary>
    /// IsAni only controls the walk flag and facing. Interpolation runs whenever the object is
    /// active; when inactive, GamePosition is not updated.
    /// </summary>
    void HandleMove(MoveEvent e)
    {

        if (e.IsAni)
        {
            SetFlag("Move", true);
            if (e.Next.x < GamePosition.x)
            {
                SetFlipX(true);
            }
            if (e.Next.x > GamePosition.x)
            {
                SetFlipX(false);
            }

        }
        if (gameObject.activeSelf)
        {
            if (RunningMove != null)
            {
                StopCoroutine(RunningMove);
            }
            RunningMove = MoveRoutine(new Vector3(e.Next.x, e.Next.y, 0));
            StartCoroutine(RunningMove);
        }

    }

    IEnumerator RunningMove = null;
    /// <summary>
    /// Moves linearly from the current GamePosition to the target over one FrameSec, with t clamped
    /// so the last step lands exactly on the target. With FrameSec 0.05 and deltaTime 0.02, t goes
    /// 0.02, 0.04, 0.05, which is 40%, 80% and 100%.
    /// </summary>
    IEnumerator MoveRoutine(Vector3 to)
    {
        float sec = View.FrameSec;
        Vector3 from = GamePosition;
        float t = 0;
        while (t < sec)
        {
            t = Mathf.Min(t + Time.deltaTime, sec);
            Vector3 dir = Vector3.Lerp(from, to, t / sec);
            GamePosition = dir;
            yield return null;
        }
    }



    /// <summary>
    /// Faces the source and plays the hit trigger. The knock-up lasts e.Time frames times FrameSec.
    /// </summary>
    void HandleAirborne(AirborneEvent e)
    {
        if (e.From.x > GamePosition.x)
        {
            SetFlipX(false);
        }
        if (e.From.x < GamePosition.x)
        {
            SetFlipX(true);
        }

        AirborneEffect(e.Time * View.FrameSec);
        SetTrigger("Hit");

    }

    /// <summary>
    /// Clears the current action and turns toward the attacker; equal x leaves the facing as it is.
    /// </summary>
    void HandleHit(HitEvent e)
    {

        LastAction = null;
        if (e.From.x > GamePosition.x)
        {
            SetFlipX(false);
        }
        if (e.From.x < GamePosition.x)
        {
            SetFlipX(true);
        }
        SetTrigger("Hit");
    }



    /// <summary>
    /// Each of these setters applies one parameter change to the main animator, EffectRunner and
    /// every sub animator, so they stay in step. Without an animator, or once dead, none of them is
    /// touched.
    /// </summary>
    protected virtual void SetTrigger(string trigger)
    {
        Animator animator = GetComponent<Animator>();

        if (!animator || IsDead == true)
        {
            return;
        }
        animator.SetTrigger(trigger);
        EffectRunner.SetTrigger(trigger);

        foreach (Animator a in SubAnimators)
        {
            a.SetTrigger(trigger);
        }
    }


    protected virtual void ResetTrigger(string trigger)
    {
        Animator animator = GetComponent<Animator>();
        if (!animator || IsDead == true)
        {
            return;
        }
        animator.ResetTrigger(trigger);
        EffectRunner.ResetTrigger(trigger);

        foreach (Animator a in SubAnimators)
        {
            a.ResetTrigger(trigger);
        }
    }

    protected virtual void SetFlag(string flag, bool type)
    {
        Animator animator = GetComponent<Animator>();
        if (!animator || IsDead == true)
        {
            return;
        }
        animator.SetBool(flag, type);
        EffectRunner.SetBool(flag, type);

        foreach (Animator a in SubAnimators)
        {
            a.SetBool(flag, type);
        }
    }

    public virtual void SetFloat(string flag, float value)
    {
        Animator animator = GetComponent<Animator>();
        if (!animator || IsDead == true)
        {
            return;
        }
        animator.SetFloat(flag, value);
        EffectRunner.SetFloat(flag, value);

        foreach (Animator a in SubAnimators)
        {
            a.SetFloat(flag, value);
        }
    }

    protected virtual void SetInteger(string flag, int value)
    {
        Animator animator = GetComponent<Animator>();
        if (!animator || IsDead == true)
        {
            return;
        }
        animator.SetInteger(flag, value);
        EffectRunner.SetInteger(flag, value);

        foreach (Animator a in SubAnimators)
        {
            a.SetInteger(flag, value);
        }
    }

    /// <summary>
    /// Flips the main sprite, the effect runner's sprite and every sub sprite together.
    /// </summary>
    void SetFlipX(bool flip)
    {
        GetComponent<SpriteRenderer>().flipX = flip;
        EffectRunner.GetComponent<SpriteRenderer>().flipX = flip;

        foreach (SpriteRenderer s in SubSprites)
        {
            s.flipX = flip;
        }
    }


    /// <summary>
    /// -1 when facing left (flipped) and 1 when facing right; set by cast and non-Move actions.
    /// </summary>
    protected float TargetDir;


    /// <summary>
    /// Type and object pairs for attached effects. Entries can point to destroyed objects, which
    /// Unity's bool conversion reports as false.
    /// </summary>
    List<(string, GameObject)> Effects = new List<(string, GameObject)>();
    /// <summary>
    /// Key and coroutine pairs for playing sounds; the key is an action or audio name. Entries are
    /// removed only by StopSound and StopAllSound.
    /// </summary>
    List<(string, IEnumerator)> PlayingSound = new List<(string, IEnumerator)>();
    /// <summary>
    /// Constant vertical acceleration used by the airborne parabola, negative so the body falls
    /// back.
    /// </summary>
    float AirborneSpeed = -300;
    protected void StopAllSound()
    {
        foreach ((string e, IEnumerator k) in PlayingSound)
        {
            StopCoroutine(k);
        }
        PlayingSound.Clear();
        GetComponent<AudioSource>().Stop();
    }

    void StopSound(string action)
    {
        foreach ((string e, IEnumerator k) in PlayingSound.Where(tuple => tuple.Item1 == action))
        {
            StopCoroutine(k);
        }
        PlayingSound.RemoveAll(tuple => tuple.Item1 == action);
    }

    /// <summary>
    /// With a death effect, the effect is spawned at the current world position, handed this view,
    /// and the object is deactivated. Otherwise "Dead" is triggered before IsDead is set, because
    /// SetTrigger would ignore it afterwards. With an animator, the object stays active and dead;
    /// without one, it is deactivated.
    /// </summary>
    protected virtual void HandleDeath(DeathEvent e)
    {
        StopAllSound();
        Animator animator = GetComponent<Animator>();

        if (e.Effect != null)
        {
            GameObject effect = Instantiate(Config.GetEffect(e.Effect));
            effect.transform.SetParent(transform.parent, false);
            effect.transform.position = transform.position;
            effect.GetComponent<DeathEffectView>().Init(this);

            gameObject.SetActive(false);
            return;
        }
        SetTrigger("Dead");
        if (animator)
        {
            IsDead = true;
            return;
        }
        gameObject.SetActive(false);


    }

    /// <summary>
    /// Destroys tracked effects that lack a PermaView, keeps PermaView ones, and then drops entries
    /// whose object is already gone.
    /// </summary>
    public void OnDisable()
    {
        foreach ((string e, GameObject k) in Effects)
        {
            if (!k)
            {
                continue;
            }
            var v = k.GetComponent<PermaView>();
            if (!v)
            {
                Destroy(k);
            }


        }

        Effects.RemoveAll(item => !item.Item2);

    }

    /// <summary>
    /// Clears death, restores the default controllers, and resets animator speed to 1 after
    /// Update's dead speed-up. It also clears the flash, reactivates the object and its effect
    /// runner, places it and shows ShieldRange.
    /// </summary>
    public void HandleRespawn(RespawnEvent e)
    {
        IsDead = false;
        AirborneY = 0;
        Animator animator = GetComponent<Animator>();
        if (animator)
        {
            EffectRunner.runtimeAnimatorController = DefaultEffect;
            animator.runtimeAnimatorController = Default;
            animator.speed = 1;
        }
        GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);
        EffectRunner.gameObject.SetActive(true);
        gameObject.SetActive(true);

        GamePosition = new Vector3(e.Position.x, e.Position.y, 0);

        if (ShieldRange)
        {
            ShieldRange.SetActive(true);
        }
    }

    /// <summary>
    /// Same placement and tracking as HandleTargetEffect, and also passes the EffectView its
    /// duration, its caster and the cast point.
    /// </summary>
    void HandleEffect(EffectEvent e)
    {
        GameObject prefab = View.Config.GetEffect(e.Type);
        if (prefab == null)
        {
            return;
        }
        GameObject effect = Instantiate(prefab);
        if (e.IsSeparate)
        {
            effect.transform.SetParent(transform.parent);
            effect.transform.localPosition = transform.localPosition + new Vector3(e.SpawnOffset.x, e.SpawnOffset.y, 0);
        }
        else
        {
            effect.transform.SetParent(transform);
            effect.transform.localPosition = new Vector3(e.SpawnOffset.x, e.SpawnOffset.y, 0);
        }

        DestroyAfter death = effect.GetComponent<DestroyAfter>();
        if (death)
        {
            death.Set(View, e.Frame + e.Time);
        }
        EffectView v = effect.GetComponent<EffectView>();
        if (v)
        {
            v.EffectName = e.Type;
            // Frames converted to seconds: 20 frames at 0.05 s gives 1 s.
            v.Duration = e.Time * View.FrameSec;
            v.Caster = View.GetChampionView(e.Caster);
            v.Casted = this;
            v.CastedTo = new Vector3(e.Casted.x, e.Casted.y);
            if (v.UseFlip)
            {
                effect.GetComponent<SpriteRenderer>().flipX = e.Casted.x > GamePosition.x;
            }
        }
        if (!e.IsSeparate) { Effects.Add((e.Type, effect)); }
    }

    /// <summary>
    /// A new knock-up replaces the running one and starts from the current AirborneY, so a second
    /// hit in mid-air continues from that height.
    /// </summary>
    void AirborneEffect(float time)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (Airborne != null)
        {
            StopCoroutine(Airborne);
            Airborne = null;
        }

        Airborne = AirborneRoutine(time);
        StartCoroutine(Airborne);

    }




    /// <summary>
    /// Runs after Update and coroutines, so the transform shows this frame's final GamePosition
    /// plus height. The shadow is lowered by AirborneY divided by its world y scale; AirborneY 30
    /// with scale 2 moves it 15 down.
    /// </summary>
    void LateUpdate()
    {
        Vector3 view = GamePosition;
        view.y += AirborneY;
        transform.localPosition = view;

        Shadow.transform.localPosition = new Vector3(0, ShadowYDelta - (AirborneY / Shadow.transform.lossyScale.y), 0);
    }
    protected override void Update()
    {
        SpriteRenderer s = GetComponent<SpriteRenderer>();
        if (s)
        {
            // Lower y sorts on top: y 40 gives order -40, which draws above y 120 with -120.
            s.sortingOrder = -(int)GamePosition.y;
        }
        if (IsDead)
        {
            Animator animator = GetComponent<Animator>();
            if (animator)
            {

                // While dead, the death animation is sped up so it plays in about a third of the
                // respawn time, in seconds, as View reports it.
                animator.speed = 3f / View.RespawnTime();
            }
        }
    }


    /// <summary>
    /// Follows y(t) = StartY + v·t + a·t²/2 with a = AirborneSpeed, where v is chosen so that
    /// y(time) = 0. From StartY 0 with time 0.5, v = 75, the peak is 9.375 at t = 0.25, and y is
    /// back to 0 at 0.5. At the end, y is snapped to exactly 0.
    /// </summary>
    IEnumerator AirborneRoutine(float time)
    {
        float StartSpeed = -AirborneY / time - AirborneSpeed * time * 0.5f;
        float StartY = AirborneY;
        float now = 0;
        while (now < time)
        {
            yield return null;
            now = Mathf.Min(now + Time.deltaTime, time);

            AirborneY = StartY + StartSpeed * now + AirborneSpeed * now * now * 0.5f;
        }
        AirborneY = 0;
    }

    /// <summary>
    /// UI element under the canvas, created in Init and destroyed in OnDestroy.
    /// </summary>
    GameObject InfoInstance;

    /// <summary>
    /// Logical position in the parent's space without the airborne height; LateUpdate uses it as
    /// localPosition.
    /// </summary>
    public Vector3 GamePosition;

    public GameObject InfoUI;



    /// <summary>
    /// Created when the BardUlt buff starts and destroyed when it ends.
    /// </summary>
    GameObject BardUltEffect;

    private Vector4 HSVAdjust;






}
