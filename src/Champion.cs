using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A champion on the field, played by an athlete. Its death scores for the other side; it comes
/// back after RespawnTime in its team's spawn rect. Linked copies (split or necromancer clones) score
/// nothing and do not come back.
/// </summary>
public class Champion : Actionable, IChampionable
{
    private readonly ChampionInfo Info;
    private readonly PatchData Patch;
    public AthleteMatch Athlete;
    /// <summary>
    /// Running totals of the match, sent to the views whenever they change.
    /// </summary>
    public MatchStatEvent Stat;
    private MatchStat LastSentStat;
    private Champion LinkOwner;

    public int DeathFrame = -1;
    public bool RespawnFrame;
    public string DeathEffect;
    public string RespawnEffect;

    public Champion AsChampion => this;
    public override string ID => Info.Name;
    public override string ViewName => Athlete?.Name ?? ID;
    public int InfoIndex => Game.Config.GetChampionIndex(Info.Name);
    public override EntitySpawnData SpawnData => new InfoSpawnData(ID, Name, ViewName, Team, Info.Name, LinkState == LinkType.UltLink);

    public ChampionInfo GetInfo() => Info;
    public PatchData GetPatch() => Patch;

    public Champion(Game game, ChampionInfo info, TeamType team, PatchData patch, LinkType link)
        : this(game, info, team, game.GetRespawnPosition(team), patch, link)
    {
    }

    public Champion(Game game, ChampionInfo info, TeamType team, Vector2Int pos, PatchData patch, LinkType link)
        : base(game, info.Actions, info.PassiveActions, team, game.UpdatePatch(patch))
    {
        Info = info;
        Patch = game.UpdatePatch(patch);
        LinkState = link;
        Position = pos;
        Radius = game.Config.Setting.Radius;
        Stat = new MatchStatEvent(Name, game.Frame, -1, new MatchStat { Champion = info.Name });
        Hp = MaxHp;
        game.AddEvent(new TargetableSpawnEvent(Name, game.Frame, Position, Info.Name, MaxHp, true, LinkState));
    }

    /// <summary>
    /// Sum of the buffs of every running AddStatState (athlete stats included).
    /// </summary>
    public StatBuff Buffed
    {
        get
        {
            StatBuff buffed = new StatBuff();
            foreach (AddStatState state in FindAllState<AddStatState>(s => !s.IsEnd))
                buffed.Add(state.Buff);
            return buffed;
        }
    }

    public override bool CanTarget => !IsDead && !Buffed.NoTarget;
    public override bool CanDispel => !IsDead && !Buffed.NoDispel;

    public override int Attack => Info.Attack + Patch.Attack + Buffed.Attack;
    public override int Magic => Info.Magic + Patch.Magic + Buffed.Magic;
    public override int Defence => Info.Defence + Patch.Defence + Buffed.Defence;
    public override int MaxHp => Mathf.Max(1, Info.MaxHp + Patch.MaxHp + Buffed.MaxHp);
    public override int AttackSpeed => Mathf.Max(1, 100 + Buffed.AttackSpeed);
    public override int SkillSpeed => Mathf.Max(1, 100 + Buffed.SkillSpeed);
    public override int MoveSpeed => Patch.MoveSpeed + Buffed.MoveSpeed;
    public override int MoveSpeedMult => Buffed.MoveSpeedMult;
    public override int Vamp => Buffed.Vamp;
    public override int HealMult => Buffed.HealMult;
    public override int HealedMult => Buffed.HealedMult;
    public override int TankMult => Buffed.TankMult;
    public override int DefenceIgnore => Buffed.DefenceIgnore;
    public override bool SuperArmor => Buffed.SuperArmor;

    public PropertyCheckData PropertyCheck => new PropertyCheckData
    {
        IsInGame = true,
        IsLastSet = Game.Set == Game.NeedWin * 2 - 1,
        IsChange = Athlete?.IsChange ?? false,
        NeedWin = Game.NeedWin,
        Hp = Hp,
        MaxHp = MaxHp,
        Kill = Stat.Stat.Kill,
        BlueScore = Game.BlueScore,
        RedScore = Game.RedScore,
        Team = Team,
        Frame = Game.Frame,
        Champ = InfoIndex,
        Condition = Athlete?.Condition ?? 0,
    };

    /// <summary>
    /// The athlete's stats reach the champion through an AthleteBuffState, replaced on a swap.
    /// </summary>
    public void SetAthlete(AthleteMatch athlete, bool isChange)
    {
        Athlete = Game.UpdateAthlete(athlete);
        Athlete.IsChange = isChange;
        Stat.ID = Athlete.ID;
        RemoveState<AthleteBuffState>();
        AddState(new AthleteBuffState(Game, this, Athlete));
    }

    public void Link(Champion other, LinkType type)
    {
        other.LinkOwner = this;
        other.LinkState = type;
    }

    /// <summary>
    /// The champion at the root of champion's link chain (itself when it is no copy).
    /// </summary>
    public Actionable GetLinkEnd(Champion champion)
    {
        while (champion.LinkOwner != null) champion = champion.LinkOwner;
        return champion;
    }

    public void RunPassive()
    {
        foreach (ActionEffect effect in Info.Passive)
        {
            effect.Apply(new ActionTarget(this), new ActionTarget(this));
        }
    }

    /// <summary>
    /// Tanking goes to this champion, dealing to the attacker's champion.
    /// </summary>
    public void AddStat(Actionable attacker, int damage)
    {
        Stat.Stat.Tanking += damage;
        if (attacker is IChampionable championable)
            championable.AsChampion.Stat.Stat.Dealing += damage;
    }

    public override int ApplyDamage(Actionable user, int value, bool ignoreDefence)
    {
        int damage = base.ApplyDamage(user, value, ignoreDefence);
        AddStat(user, damage);
        return damage;
    }

    public override int VampHP(int damage, int effectVamp)
    {
        int vamp = base.VampHP(damage, effectVamp);
        Stat.Stat.Healing += vamp;
        return vamp;
    }

    public void HandleRespawn()
    {
        RespawnFrame = false;
        if (!IsDead || LinkState != LinkType.None) return;
        if (Game.Frame < DeathFrame + Game.RespawnTime) return;

        IsLive = true;
        RespawnFrame = true;
        Position = Game.GetRespawnPosition(Team);
        Hp = MaxHp;
        Game.AddEvent(new RespawnEvent(Name, Game.Frame, Position, RespawnEffect));
        foreach (State state in new List<State>(States))
        {
            state.OnRespawn(this);
        }
    }

    public override void Death(Actionable killer)
    {
        base.Death(killer);
        // What does not outlive a death ends with it.
        if (IsDead) RemoveState(s => !s.IsPermanent);
    }

    /// <summary>
    /// Stays in the game while dead (revive effects look for dead champions). Scores for the other
    /// side, credits the kill to the killer's champion and an assist to every other enemy champion
    /// that took part within AssistFrame.
    /// </summary>
    public override void OnDeath(Actionable killer)
    {
        IsLive = false;
        DeathFrame = Game.Frame;
        Game.AddEvent(new DeathEvent(Name, Game.Frame, DeathEffect));
        // A copy leaves the game from its own Run (not while the live list is being walked).
        if (LinkState != LinkType.None) return;

        Stat.Stat.Death++;
        if (Team == TeamType.Blue) Game.RedScore++;
        else Game.BlueScore++;

        Champion killerChampion = killer is IChampionable championable ? GetLinkEnd(championable.AsChampion) as Champion : null;
        if (killerChampion != null && killerChampion.Team == Team) killerChampion = null;
        if (killerChampion != null) killerChampion.Stat.Stat.Kill++;
        Game.AddEvent(new KillEvent(killerChampion?.Name ?? Name, Game.Frame, Team.Enemy()));
        Game.AddEvent(new KillLogEvent(Name, Game.Frame, Team.Enemy(), killerChampion?.ID, killerChampion?.ViewName, ID, ViewName));

        HashSet<Champion> assisted = new HashSet<Champion>();
        foreach (Champion champion in GetAllInteracted(Game.Config.Setting.AssistFrame))
        {
            Champion root = GetLinkEnd(champion) as Champion;
            if (root == killerChampion || !assisted.Add(root)) continue;
            root.Stat.Stat.Assist++;
            Game.AddEvent(new AssistEvent(root.Name, Game.Frame, root.Team));
        }
    }

    public override void Run()
    {
        if (!IsDead)
        {
            base.Run();
            Stat.Stat.LiveDuration++;
        }

        if (Game.LogEvent)
        {
            AddBuffStateEvent();

            // Sent on a change of anything but the time alive; a copy scores nothing and sends none.
            MatchStat now = Stat.Stat;
            now.LiveDuration = LastSentStat.LiveDuration;
            if (LinkState == LinkType.None && (!now.Equals(LastSentStat) || Game.Frame == StartFrame + 1))
            {
                LastSentStat = Stat.Stat;
                Game.AddEvent(new MatchStatEvent(Name, Game.Frame, Stat.ID, Stat.Stat));
            }
        }

        if (IsDead)
        {
            // A dead copy stays 20 frames for its death to play, then leaves.
            if (LinkState != LinkType.None && Game.Frame > DeathFrame + 20) Game.RemoveEntity(this);
            return;
        }
        Agent.Run();
    }
}
