/*
 * A permanent buff that turns a champion's athlete data into stats and recomputes them every
 * frame. The StatBuff property gathers values from the athlete, match condition, pick and stat
 * bonus states, player count and athlete properties. Run swaps in the result, clamps HP and
 * reports max HP. On a kill it may heal the caster.
 */
using UnityEngine;

public class AthleteBuffState : AddStatState
{
    public AthleteMatch Athlete;
    readonly Champion ChampionCaster;
    public override bool IsEnd => false;
    public AthleteBuffState(Game game, Champion caster, AthleteMatch athlete) : base(game, caster, 0, true, null, null, null)
    {
        Athlete = athlete;
        ChampionCaster = caster;
        // The base constructor receives a null buff, so the real one is computed here once Athlete
        // and ChampionCaster are set.
        Buff = StatBuff;
    }

    public override void OnKillInteract(Targetable t, Targetable killer)
    {
        if (Athlete.HasProperty<AthleteKillHealProperty>())
        {
            // A base heal of 100 is scaled by the heal and healed multipliers as percentages and
            // capped at missing HP: with 10 and 20, 100 × 1.1 × 1.2 = 132.
            int heal = Mathf.Clamp(Mathf.RoundToInt((100 * (100 + Caster.HealMult) * 0.01f) * (100 + Caster.HealedMult) * 0.01f), 0, Caster.MaxHp - Caster.Hp);

            Caster.Hp += heal;
            Game.AddEvent(new HpEvent(Caster.Name, Game.Frame, heal, false));
            if (heal > 0)
                Game.AddEvent(new FlashEvent(Caster.Name, Game.Frame, new Color(0.529f, 0.886f, 0.305f), 0.12f, true, 1f));

            ChampionCaster.AsChampion.Stat.Stat.Healing += heal;
        }
    }

    StatBuff StatBuff
    {
        get
        {
            int exp = Athlete.Exps[ChampionCaster.InfoIndex];

            int condition = Athlete.GetConditionInGame(Game);

            int attack = 0;
            // Condition adds two fifths of itself with integer truncation: condition 12 gives 24 /
            // 5 = 4, and -12 gives -4.
            int speed = Athlete.AttackSpeed + condition * 2 / 5;
            int move = 0;
            int skillSpeed = Athlete.SkillSpeed;
            int vamp = Athlete.Vamp;
            int def = 0;
            int ignore = 0;

            float atk = 1;
            float hp = 1;

            if(Caster.FindState<PickBonusState>() != null)
            {
                attack += 5;
                def += 5;
            }

            StatBonusState b = Caster.FindState<StatBonusState>();
            attack += (b != null ? b.Attack : 0);
            def += (b != null ? b.Defence : 0);

            // With two players, attack and magic are multiplied by 1.5 for the Swordman ID and by
            // 3 otherwise, and max HP by 3.
            if (Game.PlayerCount == 2)
            {
                if (Caster.ID == "Swordman")
                {
                    atk = 1.5f;
                }
                else
                {
                    atk = 3f;
                }

                hp = 3;
            }

            // A condition of 30 or more adds one move speed; a condition below -30 removes one.
            if (condition >= 30) move++;
            if (condition < -30) move--;

            StatBuff res = new StatBuff();

            PropertyCheckData data = ChampionCaster.PropertyCheck;

            foreach (var p in Athlete.Properties)
            {
                attack += p.GetAttack(data);
                def += p.GetDefence(data);
                res.Add(p.GetBuff(data));
            }

            // Attack and Magic share one value: athlete attack plus exp plus bonuses, floored and
            // then scaled. For example, 20 + 5 + 5 = 30 with a factor of 3 gives 90. Max HP is
            // athlete defence plus exp plus the defence bonus, times 5 and the HP factor.
            res.Add(new StatBuff()
            {
                Attack = (int)(Mathf.FloorToInt(Athlete.Attack + exp + attack) * atk),
                Defence = 0,
                Magic = (int)(Mathf.FloorToInt(Athlete.Attack + exp + attack) * atk),
                AttackSpeed = speed,
                SkillSpeed = skillSpeed,
                MaxHp = (int)(Mathf.FloorToInt(Athlete.Defence + exp + def) * 5 * hp),
                MoveSpeed = move,
                DefenceIgnore = ignore,
                Vamp = vamp,
                HealMult = Athlete.HasProperty<AthleteHealerProperty>() ? 10 : 0,
            });

            return res;
        }
    }

    public override void Run(Targetable c)
    {
        // Because the buff is rebuilt every frame, changes in condition, bonus states or
        // properties apply immediately.
        Buff = StatBuff;
        if (c.Hp >= c.MaxHp) c.Hp = c.MaxHp;
        Game.AddEvent(new ChangeMaxHpEvent(c.Name, Game.Frame, c.MaxHp, c.Hp, c.Shield, c.Poison));
    }
}
