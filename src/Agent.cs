using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unit AI. Each frame it fires ready passive actions, then starts the best ready action on
/// its target (a worthwhile ult first, then skills, then the base attack), and otherwise walks
/// toward its focus until the base attack reaches it.
/// </summary>
public class Agent
{
    private readonly Actionable Self;
    private ActionTargetBreaker EnemyBreaker;
    private AthleteMatch BreakerAthlete;

    public Agent(Actionable self)
    {
        Self = self;
    }

    private Game Game => Self.Game;

    /// <summary>
    /// The athlete's targeting trait picks the focus; without one, the nearest enemy.
    /// </summary>
    private ActionTargetBreaker Breaker
    {
        get
        {
            AthleteMatch athlete = (Self as IChampionable)?.AsChampion?.Athlete;
            if (EnemyBreaker == null || athlete != BreakerAthlete)
            {
                BreakerAthlete = athlete;
                AthleteTargetProperty property = athlete?.Properties.Find(p => p is AthleteTargetProperty) as AthleteTargetProperty;
                EnemyBreaker = property != null
                    ? property.CreateEnemyBreaker(Game.Random)
                    : new ActionTargetBreaker(ActionTargetPolicy.Nearest, Game.Random, 9999);
            }
            return EnemyBreaker;
        }
    }

    public void Run()
    {
        if (Self.IsDead) return;

        foreach (ActionPlayer passive in Self.PassiveActions)
        {
            if (!passive.CanUse) continue;
            ActionTarget target = FindTarget(passive);
            if (target != null && CanApply(passive, target)) passive.Apply(Self, target);
        }

        List<ActionPlayer> actions = Self.ValidActions;
        ActionPlayer best = null;
        ActionTarget bestTarget = null;
        float bestRank = 0;
        foreach (ActionPlayer action in actions)
        {
            if (action.Name == "Move") continue;
            ActionTarget target = FindTarget(action);
            if (target == null || !CanApply(action, target)) continue;
            if (action.Action.IsUlt && !WantUlt(action, target)) continue;

            float score = 0;
            foreach (ActionEffect effect in action.Effects) score += effect.Score(Self, target);
            if (score <= 0) continue;
            int priority = action.Action.IsUlt ? 2 : action.Name == "BaseAttack" ? 0 : 1;
            float rank = priority * 1000 + score;
            if (rank > bestRank)
            {
                best = action;
                bestTarget = target;
                bestRank = rank;
            }
        }

        if (best != null)
        {
            best.Apply(Self, bestTarget);
            if (best.Action.IsUlt)
            {
                if (Self.Team == TeamType.Blue) Game.BlueLastUlt = Game.Frame;
                else Game.RedLastUlt = Game.Frame;
            }
            return;
        }

        ActionPlayer move = actions.Find(a => a.Name == "Move");
        if (move != null) Move(move);
    }

    /// <summary>
    /// The enemy this unit goes for.
    /// </summary>
    public Targetable Focus()
    {
        return Breaker.Select(Self, Self.Enemies.FindAll(t => !t.IsDead));
    }

    /// <summary>
    /// The first effect that is not forced decides the action's target kind and reach.
    /// </summary>
    static ActionEffect Primary(ActionPlayer action)
    {
        if (action.Effects == null || action.Effects.Count == 0) return null;
        return action.Effects.Find(e => !e.MustApply);
    }

    ActionTarget FindTarget(ActionPlayer action)
    {
        ActionEffect primary = Primary(action);
        if (primary == null) return new ActionTarget(Self);

        ActionTargetType type = primary.TargetType;
        if (Self.HasState<ReverseTargetState>()) type = type.Reverse();

        switch (type)
        {
            case ActionTargetType.Self:
                return new ActionTarget(Self);
            case ActionTargetType.Ally:
            case ActionTargetType.AllyWithSelf:
                // The most hurt ally the action can reach.
                List<Targetable> allies = Self.Allies.FindAll(t => !t.IsDead);
                if (type == ActionTargetType.AllyWithSelf) allies.Add(Self);
                allies = allies.FindAll(t => CanApply(action, new ActionTarget(t)));
                Targetable ally = allies.MinBy(t => t.Hp * 100 / Mathf.Max(1, t.MaxHp));
                return ally == null ? null : new ActionTarget(ally);
            default:
                Targetable enemy = Focus();
                return enemy == null ? null : new ActionTarget(enemy);
        }
    }

    bool CanApply(ActionPlayer action, ActionTarget target)
    {
        if (action.Action.Conditions != null)
        {
            foreach (UseCondition condition in action.Action.Conditions)
            {
                if (!condition.CanUseTo(Self, target.Target)) return false;
            }
        }
        ActionEffect primary = Primary(action);
        return primary == null || primary.CanUseTo(new ActionTarget(Self), target);
    }

    /// <summary>
    /// An ult is worth it when it reaches two units, or one when the team has just ulted and
    /// combos together, when this unit is under half Hp or when the game runs into overtime. A team
    /// that ults separately keeps three seconds between ults.
    /// </summary>
    bool WantUlt(ActionPlayer action, ActionTarget target)
    {
        Strategy strategy = Game.GetStrategy(Self);
        int fps = Game.Config.Setting.FramePerSecond;
        int sinceLast = Game.Frame - Game.GetLastUlt(Self);
        if (strategy.Combo == StrategyUltCombo.Separate && sinceLast < fps * 3) return false;

        int reach = 0;
        foreach (ActionEffect effect in action.Effects) reach = Mathf.Max(reach, effect.UltScore(Self, target));

        int need = 2;
        if (strategy.Combo == StrategyUltCombo.Same && sinceLast < fps) need = 1;
        if (Self.Hp * 2 < Self.MaxHp || Game.Frame >= Game.GameLength) need = 1;
        return reach >= need;
    }

    /// <summary>
    /// Walks toward a stand point from which the base attack reaches the focus; one move covers the
    /// move effect's Duration frames at the unit's speed.
    /// </summary>
    void Move(ActionPlayer move)
    {
        Targetable focus = Focus();
        if (focus == null) return;

        ActionPlayer attack = Self.Actions.Find(a => a.Name == "BaseAttack");
        if (attack != null && CanApply(attack, new ActionTarget(focus))) return;

        int reach = Self.Radius * 2;
        if (attack != null && Primary(attack) is IRange range) reach = range.GetEffectRange();
        int distance = Mathf.Max(0, reach - Self.Radius - focus.Radius - 2);

        List<Vector2Int> path = Game.FindPath(Self, new List<Targetable> { focus }, distance, Self.Team, SideType.Ally);
        Vector2Int goal = path.Count > 0 ? path[0] : focus.Position;

        MoveEffect effect = move.Get<MoveEffect>();
        int speed = Mathf.Max(1, (effect.Speed + Self.MoveSpeed) * (100 + Self.MoveSpeedMult) / 100);
        int frames = Mathf.Max(1, effect.Duration);
        Vector2Int diff = goal - Self.Position;
        float length = Mathf.Sqrt(diff.x * diff.x + diff.y * diff.y);
        if (length < 1) return;
        float step = Mathf.Min(length, speed * frames);
        Vector2Int next = Self.Position + new Vector2Int(Mathf.RoundToInt(diff.x / length * step), Mathf.RoundToInt(diff.y / length * step));
        move.Apply(Self, new ActionTarget(Self, next));
    }
}
