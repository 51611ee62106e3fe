/*
 * Builds a serializable snapshot of a game's teams and score. GameCollectData looks up every
 * champion's athlete in Store.Global, first gathering each team's athletes and then building one
 * ChampionCollectData per champion. ChampionCollectData turns the champion's config, its patch
 * values, the athlete's stats and the property effects into flat numbers: attack, defence, HP,
 * attack and skill timing, move speed and property-based multipliers. Teammates' properties feed
 * the condition value, so a team's athlete list must be complete before any of its champion
 * records are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;

[Serializable]
public class ChampionCollectData {
    public int ID;
    public int Attack;
    public int Defence;
    public int Hp;
    public int AttackTime;
    public int SkillTime;
    public int MoveSpeed;
    public int DefIgnore;
    public int Vamp;
    public int Heal;
    public int Tank;
    public List<int> Properties = new List<int>();

    public ChampionCollectData(int champIndex, Athlete athlete, TeamType team, List<Athlete> others) {
        {
            this.ID = champIndex;
            var patch = Store.Global.Get<ChampionPatch>(0);
            var info = Store.Global.Config.Game.GetChampion(champIndex);
            var data = patch.GetPatch(info.Name);
            var attack = info.GetAction("BaseAttack");
            // Actions convert to bool here; when no plain BaseAttack action is found, the first
            // action inside a BaseAttack switch is used instead.
            if (!attack) {
                attack = info.GetAction<ActionSwitch>("BaseAttack").Actions[0];
            }
            // Base attack cycle is the action's end plus its delay, shifted by the patch's attack
            // speed value.
            var ATime = attack.EndFrame + attack.Delay + data.AttackSpeed;
            var aParams = attack.Effects.Find(e => e is IRange) as IRange;
            var move = info.GetAction("Move").Effects.Find(e => e is MoveEffect) as MoveEffect;
            var SATime = 0;
            var SAScd = 0;
            // Without a Skill action both skill values stay 0.
            if (info.GetAction("Skill")) {
                SATime = info.GetAction("Skill").EndFrame;
                SAScd = info.GetAction("Skill").Delay + data.SkillCool;
            }
            // Damage takes the stronger of physical and magic attack, each with its patch bonus;
            // for example Attack 50+5 and Magic 40+20 give 60.
            var dmg = Mathf.Max(info.Attack + data.Attack, info.Magic + data.Magic);
            var def = info.Defence + data.Defence;
            var hp = info.MaxHp + data.MaxHp;
            var moveSpeed = move.Speed;

            //属性带来的额外数据
            var defIgnore = 0;
            var vamp = 0;
            var heal = 0;
            var tank = 0;

            // Condition starts at 0 and collects the teammates' condition effects in the loop
            // below.
            var checkData = new PropertyCheckData {
                IsInGame = false,
                IsChange = false,
                IsLastSet = false,
                Team = team,
                NeedWin = 2,
                Condition = 0,
                Champ = champIndex
            };
            foreach (var item in others) {
                checkData.Condition += item.Properties.Sum(p => p.GetConditionEffect(checkData));
            }
            // Total condition is the teammates' contribution plus the athlete's own condition.
            var condition = checkData.Condition + athlete.Condition;
            var statBuff = new StatBuff();
            var atk = 0;
            var dfn = 0;
            foreach (var p in athlete.Properties) {
                atk += p.GetAttack(checkData);
                dfn += p.GetDefence(checkData);
                statBuff.Add(p.GetBuff(checkData));
            }
            // Integer division truncates toward zero: condition 12 adds 24/5 = 4, and condition -7
            // adds -14/5 = -2.
            statBuff.AttackSpeed += (condition * 2) / 5 + athlete.AttackSpeed;
            statBuff.SkillSpeed += athlete.SkillSpeed;
            // The thresholds differ: 30 or more gives +1 move speed, but only values below -30
            // give -1, so exactly -30 changes nothing.
            if (condition >= 30) statBuff.MoveSpeed++;
            if (condition < -30) statBuff.MoveSpeed--;
            // Speeds are clamped to at least 1; a buff of -150 gives 1 rather than -50.
            var aspeek = Mathf.Max(1, 100 + statBuff.AttackSpeed);
            var sspeed = Mathf.Max(1, 100 + statBuff.SkillSpeed);
            var AAtkTime = Formula.ApplySpeed(ATime, aspeek);
            var SAtkTime = Formula.ApplySpeed(SATime, sspeed) + Formula.ApplySpeed(SAScd, sspeed);
            dmg += statBuff.Attack + athlete.Attack + atk;
            def += statBuff.Defence;
            // HP gains the buff's defence plus five HP per point of athlete and property defence;
            // Defence 3 with dfn 1 adds 20.
            hp += statBuff.Defence + (athlete.Defence + dfn) * 5;
            moveSpeed += statBuff.MoveSpeed;
            defIgnore += statBuff.DefenceIgnore;
            vamp += statBuff.Vamp + athlete.Vamp;
            heal += statBuff.HealMult;
            tank += statBuff.TankMult;
            // Only properties flagged InGameProperty are recorded, by ID.
            foreach (var p in athlete.Properties) {
                if (p.InGameProperty) {
                    this.Properties.Add(p.ID);
                }
            }
            this.Attack = dmg;
            this.Defence = def;
            this.Hp = hp;
            this.AttackTime = AAtkTime;
            this.SkillTime = SAtkTime;
            this.MoveSpeed = moveSpeed;
            this.DefIgnore = defIgnore;
            this.Vamp = vamp;
            this.Heal = heal;
            this.Tank = tank;
        }
    }
}

[Serializable]
public class GameCollectData {
    public string AppVersion;
    public string Version;
    public int BlueScore;
    public int RedScore;
    public Strategy BlueStrategy;
    public Strategy RedStrategy;
    public List<ChampionCollectData> Blue = new List<ChampionCollectData>();
    public List<ChampionCollectData> Red = new List<ChampionCollectData>();

    public GameCollectData(Game game) {
        this.AppVersion = Application.version;
        this.Version = Store.Global.AppVersion;
        this.BlueStrategy = game.BlueStrategy;
        this.RedStrategy = game.RedStrategy;
        this.Blue = new List<ChampionCollectData>();
        this.Red = new List<ChampionCollectData>();
        // Both teams' athlete lists are filled before any record is built, because each record
        // needs its teammates.
        var blueAthletes = new List<Athlete>();
        var redAthletes = new List<Athlete>();
        foreach (var champ in game.FindChampions(c => c.Team == TeamType.Blue)) {
            var player = Store.Global.Get<Athlete>(champ.Athlete.ID);
            blueAthletes.Add(player);
        }
        foreach (var champ in game.FindChampions(c => c.Team == TeamType.Red)) {
            var player = Store.Global.Get<Athlete>(champ.Athlete.ID);
            redAthletes.Add(player);
        }
        foreach (var champ in game.FindChampions(c => c.Team == TeamType.Blue)) {
            var champIndex = Store.Global.Config.Game.GetChampionIndex(champ.ID);
            var player = Store.Global.Get<Athlete>(champ.Athlete.ID);
            // The object casts force a reference comparison, so only the same Athlete instance is
            // left out of its own teammates list.
            var others = blueAthletes.Where(p => (object)p != (object)player).ToList();
            this.Blue.Add(new ChampionCollectData(champIndex, player, TeamType.Blue, others));
        }

        foreach (var champ in game.FindChampions(c => c.Team == TeamType.Red)) {
            var champIndex = Store.Global.Config.Game.GetChampionIndex(champ.ID);
            var player = Store.Global.Get<Athlete>(champ.Athlete.ID);
            var others = redAthletes.Where(p => (object)p != (object)player).ToList();
            this.Red.Add(new ChampionCollectData(champIndex, player, TeamType.Red, others));
        }
        // Scores are copied from the game as they stand when this snapshot is built.
        this.BlueScore = game.BlueScore;
        this.RedScore = game.RedScore;
    }
}
