/*
 * Base for the timed and event-driven effects placed on a Targetable. Every flag defaults to false
 * and every hook is empty, so a subclass overrides only the lifecycle steps and combat callbacks
 * it needs. Because IsEnd defaults to false, a subclass that never overrides it never ends.
 */
using UnityEngine;

public class State
{
    public virtual bool IsPermanent => false;

    public virtual bool IsCancelFromHit => false;

    public virtual bool RunOnDead => false;

    public virtual bool RunOnEndFrame => false;

    public virtual bool BlockAct => false;

    public virtual bool BlockMove => false;

    public virtual bool IsEnd => false;

    public virtual void OnStart(Targetable c) { }

    public virtual void Run(Targetable c) { }

    public virtual void OnEnd(Targetable c) { }

    public virtual void OnAttack(Targetable attacker, Targetable attacked) { }

    public virtual void OnAttacked(Targetable attacker, Targetable attacked) { }

    public virtual void OnDamaged(Targetable attacker, Targetable attacked, int damage) { }

    public virtual void OnKillInteract(Targetable c, Targetable killer) { }

    public virtual void OnRespawn(Targetable c) { }

    public virtual void OnDeath(Actionable killer, Targetable dead) { }
}
