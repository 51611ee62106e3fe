/*
 * Animates the gunner by setting sprites from code instead of using an Animator. The body, upper
 * body and effect runner each get a sprite from looping clips every frame. Exactly one state
 * coroutine, held in RunningRoutine, writes the sprites. Animator-style flags and triggers stop it
 * and start another. Attack, hit and ult return to the idle loop when they finish. Death instead
 * deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One sprite and the seconds it stays shown.
/// </summary>
[System.Serializable]
public class SpriteKeyFrame
{
    public Sprite Frame;
    public float Time;
}
[System.Serializable]
public class CustomClip 
{
    public List<SpriteKeyFrame> Frames;
    /// <summary>
    /// Plays the clip once, holding each sprite for its Time in scaled seconds.
    /// </summary>
    public System.Collections.IEnumerator Run(SpriteRenderer renderer)
    {
        foreach(var r in Frames)
        {
            renderer.sprite = r.Frame;
            yield return new WaitForSeconds(r.Time);
        }
    }
    /// <summary>
    /// Recomputed on every read as the sum of all frame times.
    /// </summary>
    public float Duration
    {
        get
        { 
            return Frames.Sum((SpriteKeyFrame f) => { return f.Time; });
        }
    }
    /// <summary>
    /// Wraps time*speed by the clip length, then subtracts frame times until the remainder fits.
    /// With times 0.1, 0.2, 0.1, a time of 0.55 and speed 1 give t = 0.15, which passes the first
    /// frame and returns the second. An empty clip, or one whose times sum to zero, returns null,
    /// because x % 0 is NaN and no comparison holds.
    /// </summary>
    public Sprite GetSprite(float time,float speed)
    {
        float t = (time*speed) % Duration;
        for (int i =0;i<Frames.Count;i++)
        {
            if (t <= Frames[i].Time)
            {
                return Frames[i].Frame;
            }
            t -= Frames[i].Time;
        }

        return null;
    }
}
public class GunnerAnimation : ChampionView
{
    public SpriteRenderer UpperBody;
    
    public CustomClip Idle;
    public CustomClip RunningDown;
    public CustomClip RunningUp;
    public CustomClip IdleAttack;
    public CustomClip AttackForward;
    public CustomClip AttackBackward;
    public CustomClip AttackEffect;
    public CustomClip AttackForwardEffect;
    public CustomClip AttackBackwardEffect;
    public CustomClip SkillEffect;
    public CustomClip SkillForwardEffect;
    public CustomClip SkillBackwardEffect;
    public CustomClip Dead;
    public CustomClip Hit;
    public CustomClip UltPre;
    public CustomClip UltAim;
    public CustomClip UltLoop;
    public CustomClip UltEnd;

    /// <summary>
    /// Set by the "Move" flag; chooses between running and standing clips.
    /// </summary>
    private bool IsMoving = false;
    /// <summary>
    /// Clock for the looping run and idle clips, kept apart from the attack timer.
    /// </summary>
    private float MovingTime = 0;
    /// <summary>
    /// The single coroutine now writing sprites, kept so the next state can stop it.
    /// </summary>
    private IEnumerator RunningRoutine;
    private float XDir = 0;
    private bool UltEndTrigger = false;

    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view,e);

        // Both are switched off so only the coroutines below choose sprites.
        GetComponent<Animator>().enabled = false;
        EffectRunner.enabled = false;
    }
    void OnEnable()
    {
        // Deactivating the object stops its coroutines, so each activation restarts idle from the
        // first frame.
        MovingTime = 0;
        RunningRoutine = RunIdle();
        StartCoroutine(RunningRoutine);
    }

    IEnumerator RunIdle()
    {
        bool preMoving = false;
        EffectRunner.GetComponent<SpriteRenderer>().sprite = null;
        // This loop never ends by itself; a Run method replaces it through StopCoroutine.
        while (true)
        {
            MovingTime += Time.deltaTime;
            if (IsMoving)
            {
                UpperBody.sprite = RunningUp.GetSprite(MovingTime,1);
                GetComponent<SpriteRenderer>().sprite = RunningDown.GetSprite(MovingTime,1);
            }
            else
            {
                UpperBody.sprite = null;
                    
                GetComponent<SpriteRenderer>().sprite = Idle.GetSprite(MovingTime, 1);
            }

            // A switch between standing and running resets the clock, so the new clip starts from
            // its first frame on the next pass.
            if (preMoving != IsMoving)
            {
                MovingTime = 0;
            }
            
            preMoving = IsMoving;
            yield return null;
        }
    }

    IEnumerator AttackRoutine(CustomClip effect,CustomClip forwardEffect,CustomClip backwardEffect)
    {
        // The speed ratio is the clip length divided by ActionPlayingTime, so GetSprite(t, speed)
        // reaches the end of the attack clip when t equals ActionPlayingTime.
        float speed = IdleAttack.Duration/ActionPlayingTime;
        float t = 0;
        while (t <= ActionPlayingTime)
        {
            
            t += Time.deltaTime;
            MovingTime += Time.deltaTime;
            // XDir is 1 when the target is on the side the sprite faces: an unflipped sprite with
            // TargetDir 1 gives 1, and flipX reverses the result.
            if (GetComponent<SpriteRenderer>().flipX)
            {
                if (TargetDir == 1)
                {
                    XDir = -1;
                }
                else
                {
                    XDir = 1;
                }
            }
            else
            {
                if (TargetDir == 1)
                {
                    XDir = 1;
                }
                else
                {
                    XDir = -1;
                }
            }
            // While running, the legs keep the run cycle on MovingTime and only the upper body and
            // effect play the forward or backward attack. Standing, the whole body plays
            // IdleAttack with the upper body hidden. For example, IdleAttack 0.6 s and
            // ActionPlayingTime 0.3 s give speed 2, so at t = 0.15 the clip is halfway through.
            if (IsMoving)
            {
                EffectRunner.GetComponent<SpriteRenderer>().sprite = (XDir > 0 ? forwardEffect: backwardEffect).GetSprite(t, speed);
                UpperBody.sprite = (XDir > 0 ? AttackForward: AttackBackward).GetSprite(t, speed);
                GetComponent<SpriteRenderer>().sprite = RunningDown.GetSprite(MovingTime, 1);
            }
            else
            {
                EffectRunner.GetComponent<SpriteRenderer>().sprite = effect.GetSprite(t, speed);
                UpperBody.sprite = null;
                GetComponent<SpriteRenderer>().sprite = IdleAttack.GetSprite(t, speed);
            }
            
            yield return null;
        }

        // After the action time the routine hands control back to idle itself.
        RunningRoutine = RunIdle();
        StartCoroutine(RunningRoutine);
    }
    IEnumerator HitRoutine()
    {
        UpperBody.sprite = null;
        EffectRunner.GetComponent<SpriteRenderer>().sprite = null;
        yield return Hit.Run(GetComponent<SpriteRenderer>());
        RunningRoutine = RunIdle();
        StartCoroutine(RunningRoutine);
    }
    IEnumerator DeadRoutine()
    {
        UpperBody.sprite = null;
        EffectRunner.GetComponent<SpriteRenderer>().sprite = null;
        yield return Dead.Run(GetComponent<SpriteRenderer>());
        // Death does not return to idle; the object hides when the clip ends.
        gameObject.SetActive(false);
    }
    IEnumerator UltRoutine()
    {
        // Cleared first, so an UltEnd that came before this ult cannot skip the wait below.
        UltEndTrigger = false;
        UpperBody.sprite = null;
        EffectRunner.GetComponent<SpriteRenderer>().sprite = null;
        yield return UltPre.Run(GetComponent<SpriteRenderer>());
        yield return UltAim.Run(GetComponent<SpriteRenderer>());
        // Holds on the aim clip's last sprite until SetTrigger("UltEnd") sets the flag.
        while (UltEndTrigger == false)
        {
            yield return null;
        }
        yield return UltLoop.Run(GetComponent<SpriteRenderer>());
        yield return UltLoop.Run(GetComponent<SpriteRenderer>());
        yield return UltEnd.Run(GetComponent<SpriteRenderer>());
        RunningRoutine = RunIdle();
        StartCoroutine(RunningRoutine);
    }
    
    protected override void SetFlag(string flag, bool type)
    {
        // Only "Move" is handled; other flags are ignored.
        if (flag == "Move")
        {
            IsMoving = type;
        }
    }

    /// <summary>
    /// Each trigger name starts a state coroutine, except "UltEnd", which only releases the wait in
    /// UltRoutine. Unknown names do nothing.
    /// </summary>
    protected override void SetTrigger(string trigger)
    {
        if (trigger == "Attack")
        {
            RunAttack();
        }

        if (trigger == "Skill")
        {
            RunSkill();
        }

        if (trigger == "Hit")
        {
            RunHit();
        }

        if (trigger == "Dead")
        {
            RunDead();
        }

        if (trigger == "Ult")
        {
            RunUlt();
        }

        if (trigger == "UltEnd")
        {
            UltEndTrigger = true;
        }
    }

    public override void SetFloat(string flag, float value)
    {
        if (flag == "XDir")
        {
            XDir = value;
        }
    }

    protected override void HandleDeath(DeathEvent e)
    {
        StopAllSound();
        // With a death effect, the effect is spawned under the same parent at this world position
        // and given this view. The champion hides at once without the Dead clip; otherwise the
        // Dead clip plays.
        if (e.Effect != null)
        {
            var obj = Instantiate(Config.GetEffect(e.Effect));
            obj.transform.SetParent(transform.parent,false);
            obj.transform.position = transform.position;
            obj.GetComponent<DeathEffectView>().Init(this);
            gameObject.SetActive(false);
            return;
        }
        this.SetTrigger("Dead");
    }


    void RunHit()
    {
        // Each Run method stops the current state before starting the next, so two routines never
        // write sprites in the same frame.
        StopCoroutine(RunningRoutine);
        RunningRoutine = HitRoutine();
        StartCoroutine(RunningRoutine);
    }
    void RunDead()
    {
        StopCoroutine(RunningRoutine);
        RunningRoutine = DeadRoutine();
        StartCoroutine(RunningRoutine);
    }
    void RunUlt()
    {
        StopCoroutine(RunningRoutine);
        RunningRoutine = UltRoutine();
        StartCoroutine(RunningRoutine);
    }
   
    void RunAttack()
    {
        StopCoroutine(RunningRoutine);
        RunningRoutine = AttackRoutine(this.AttackEffect,this.AttackForwardEffect,this.AttackBackwardEffect);
        StartCoroutine(RunningRoutine);
    }
    void RunSkill()
    {
        StopCoroutine(RunningRoutine);
        RunningRoutine = AttackRoutine(this.SkillEffect,this.SkillForwardEffect,this.SkillBackwardEffect);
        StartCoroutine(RunningRoutine);
    }
    
}
