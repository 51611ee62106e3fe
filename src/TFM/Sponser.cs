/*
 * Builds sponsor offers for a league team and judges whether their conditions are met.
 * Sponser.Generate looks up configs by key and condition type, rolls material and income rewards
 * scaled by the condition level, and calls GenerateCondition to create one Condition subclass.
 * That condition's target scales with team count and, in multiplayer, with the league round.
 * ConditionStat accumulates a season's matches and games. Each Condition reads the current or
 * previous season stat from TodayData by id to report Progress, Succeed or Failed and to build
 * localized progress text. All display text comes from I18nString templates filled with named
 * placeholders.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TFM
{
    public static class SponserStateExt
    {
        /// <summary>
        /// Progress and Succeed have their own keys. Any other value, including Failed, maps to the
        /// failed key.
        /// </summary>
        public static string ToKey(this SponserState state)
        {
            return state switch
            {
                SponserState.Progress => "sponser.state.progress",
                SponserState.Succeed => "sponser.state.succeed",
                _ => "sponser.state.failed",
            };
        }
    }

    [System.Serializable]
    public class Sponser
    {
        /// <summary>
        /// Four material amounts, each rolled independently in Generate.
        /// </summary>
        public int[] Materials = new int[4];

        public string Key;

        public Condition Condition;

        public int Income;

        /// <summary>
        /// Generate does not set this field, so a new sponsor starts with the enum's default value.
        /// </summary>
        public SponserState State;

        public SponserItem Item;

        public string Name => "sponser.name." + this.Key;

        /// <summary>
        /// The text comes from the concrete condition's ToString override, which fills its own
        /// localized template.
        /// </summary>
        public string BuildCondition()
        {
            return this.Condition.ToString();
        }

        /// <summary>
        /// Fills the income placeholder of the localized template with the raw integer.
        /// </summary>
        public string BuildIncome()
        {
            var str = new I18nString("sponser.income", I18n.Info.Table);
            return str.Build(new() { { "income", this.Income.ToString() } });
        }

        /// <summary>
        /// Turns a configured base value for the given level into a target. modelData is half the
        /// multiplayer league round, or 1 when there is no round. rankCoffes is a tenth of the team
        /// count, and coffes is their product. With 10 teams and round 4, rankCoffes is 1 and
        /// coffes is 2, so a kill base of 5 becomes a target of 10.
        /// </summary>
        private static Condition GenerateCondition(Config config, LeagueConfig leagueConfig, CompetitionInfo info, string type, int level)
        {
            var condition = leagueConfig.SponserCondition.Find(c => c.Key == type);

            var round = Store.Global.Get<MultiplayData>(0)?.League?.Round;
            var modelData = round.HasValue ? round.Value * 0.5f : 1f;

            // Today's patch champions are shuffled so that the first three form a ChampCondition's
            // list. The shuffle runs whatever the type.
            var champs = config.Game.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch);
            new UnityRandom().Shuffle(champs);

            var teamCount = info.Teams.Count;
            var rankCoffes = teamCount * 0.1f;
            var coffes = rankCoffes * modelData;

            switch (type)
            {
                case "RankCondition":
                    // Rank uses only the team-count factor and is clamped between 1 and one less
                    // than the team count. With 10 teams, a base of 12 gives 9.
                    return new RankCondition(Mathf.Clamp(Mathf.FloorToInt(condition.GetInt(level) * rankCoffes), 1, info.Teams.Count - 1));
                case "KillCondition":
                    // Kill and death targets have no lower bound, so a small base or few teams can
                    // floor them to 0.
                    return new KillCondition(Mathf.FloorToInt(condition.GetInt(level) * coffes));
                case "DeathCondition":
                    return new DeathCondition(Mathf.FloorToInt(condition.GetInt(level) * coffes));
                case "WinCondition":
                    // Win, champion-use and shutout targets are at least 1.
                    return new WinCondition(Mathf.Max(1, Mathf.FloorToInt(condition.GetInt(level) * coffes)));
                case "ChampCondition":
                    return new ChampCondition(Mathf.Max(1, Mathf.FloorToInt(condition.GetInt(level) * coffes)), champs.Take(3).Select(c => c.Name).ToList());
                case "ShutoutCondition":
                    return new ShutoutCondition(Mathf.Max(1, Mathf.FloorToInt(condition.GetInt(level) * coffes)));
                case "WinStreakCondition":
                    // The factor is capped at 1, so the streak target never exceeds the configured
                    // base, and it is at least 2.
                    return new WinStreakCondition(Mathf.Max(2, Mathf.FloorToInt(condition.GetInt(level) * Mathf.Min(1f, coffes))));
                case "LoseStreakCondition":
                    // The lose-streak target uses the uncapped factor with the same minimum of 2.
                    return new LoseStreakCondition(Mathf.Max(2, Mathf.FloorToInt(condition.GetInt(level) * coffes)));
                default:
                    // Any type string not listed above throws.
                    throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// prizeMoney is the team's participating competition info, and its level selects the
        /// league config. The as-cast yields null if that config is not a LeagueConfig. workValues
        /// is looked up by condition type and supplies the level multiplier for both materials and
        /// income.
        /// </summary>
        public static Sponser Generate(Config config, string key, string conditionType, int conditionLevel)
        {
            var prizeMoney = Store.Global.Get<TeamInfo>(0).Participating.Info;
            var leagueConfig = config.GetCompetitionConfigByLevel(prizeMoney.Level) as LeagueConfig;
            var sponserConfig = config.Sponser.Data.Find(c => c.Key == key);
            var workValues = config.Sponser.RewardData.Find(c => c.Key == conditionType);

            var materials = new int[4];
            for (int i = 0; i < 4; i++)
            {
                // Each material is floor(range roll * level multiplier * 0.1). A roll of 50 with
                // multiplier 2 gives 10.
                materials[i] = Mathf.FloorToInt(leagueConfig.SponserMaterialRange.RandomInt() * workValues.GetFloat(conditionLevel) * 0.1f);
            }

            SponserItem Item = null;
            // Only level-2 conditions can carry an item, and only when the sponsor config lists at
            // least one. Even then, the item appears only when a random draw is at most 0.3.
            if (conditionLevel == 2 && sponserConfig.Items.Count > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= 0.3f)
                {
                    Item = sponserConfig.Items.RandomSelect(new UnityRandom());
                }
            }

            // Income uses the same formula as materials but rolls from the competition's sponsor
            // range.
            return new Sponser()
            {
                Key = key,
                Income = Mathf.FloorToInt(prizeMoney.Sponser.RandomInt() * workValues.GetFloat(conditionLevel) * 0.1f),
                Materials = materials,
                Condition = GenerateCondition(config, leagueConfig, prizeMoney, conditionType, conditionLevel),
                Item = Item,
            };
        }
    }

    /// <summary>
    /// Season counters fed by ApplyMatch once per match and ApplyGame once per game. Rank starts at
    /// 1 and nothing here changes it.
    /// </summary>
    [System.Serializable]
    public class ConditionStat
    {
        public int Rank = 1;
        public int Kill;
        public int Death;
        public int MaxLoseStreak;
        public int NowLoseStreak;
        public int MaxWinStreak;
        public int NowWinStreak;
        public int Win;
        public int ShutoutWin;
        public bool IsEnd;
        public bool LeagueEnd;

        public Dictionary<string, int> Champions = new();

        /// <summary>
        /// Returns 0 for a champion never picked, instead of throwing on a missing key.
        /// </summary>
        public int UseCount(string champ) => Champions.ContainsKey(champ) ? Champions[champ] : 0;

        /// <summary>
        /// A match counts as won only when winSet exceeds loseSet, so an equal count takes the loss
        /// branch. A win resets the lose streak, and it counts as a shutout when loseSet is 0. The
        /// Max fields keep the longest streak seen, so three wins followed by a loss leave
        /// MaxWinStreak at 3.
        /// </summary>
        public void ApplyMatch(int winSet, int loseSet)
        {
            if (winSet > loseSet)
            {
                ++this.Win;
                ++this.NowWinStreak;
                this.MaxWinStreak = Mathf.Max(this.MaxWinStreak, this.NowWinStreak);
                this.NowLoseStreak = 0;
                if (loseSet == 0)
                {
                    ++this.ShutoutWin;
                }
            }
            else
            {
                this.NowWinStreak = 0;
                ++this.NowLoseStreak;
                this.MaxLoseStreak = Mathf.Max(this.MaxLoseStreak, this.NowLoseStreak);
            }
        }

        /// <summary>
        /// Adds to the kill and death totals and records one use per picked name. A name that
        /// appears twice in pick is counted twice.
        /// </summary>
        public void ApplyGame(int kill, int death, List<string> pick)
        {
            this.Kill += kill;
            this.Death += death;
            foreach (var champ in pick)
            {
                if (this.Champions.ContainsKey(champ))
                {
                    ++this.Champions[champ];
                }
                else
                {
                    this.Champions.Add(champ, 1);
                }
            }
        }
    }

    /// <summary>
    /// Subclasses supply the pass rule and the progress text. The base class fetches the current or
    /// previous season stat from TodayData for the given id.
    /// </summary>
    [System.Serializable]
    public abstract class Condition
    {
        /// <summary>
        /// when is a localization key for the pre or now label and is passed in as the state
        /// placeholder.
        /// </summary>
        protected abstract string BuildState(string when, ConditionStat stat);

        /// <summary>
        /// A condition without an override never leaves Progress.
        /// </summary>
        public virtual SponserState State(int id) => SponserState.Progress;

        /// <summary>
        /// Same template as NowState, but fed the previous season's stat.
        /// </summary>
        public string PreState(int id)
        {
            return this.BuildState("sponser.condition_state.pre", this.PreStat(id));
        }

        public string NowState(int id)
        {
            return this.BuildState("sponser.condition_state.now", this.Stat(id));
        }

        protected ConditionStat Stat(int id) => Store.Global.Get<TodayData>(id).NowSeasonStat;
        protected ConditionStat PreStat(int id) => Store.Global.Get<TodayData>(id).PreSeasonStat;
    }

    [System.Serializable]
    public class RankCondition : Condition
    {
        public int Rank;

        public RankCondition(int rank)
        {
            this.Rank = rank;
        }

        /// <summary>
        /// Rank is judged only once the season stat is marked ended. A lower rank number passes, so
        /// a target of 3 with a final rank of 2 succeeds.
        /// </summary>
        public override SponserState State(int id)
        {
            if (!this.Stat(id).IsEnd)
            {
                return SponserState.Progress;
            }

            return this.Stat(id).Rank <= this.Rank ? SponserState.Succeed : SponserState.Failed;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.rank", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "state", when }, { "rank", "" + stat.Rank } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.rank", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "rank", "" + this.Rank } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class KillCondition : Condition
    {
        public int Kill;

        public KillCondition(int kill)
        {
            this.Kill = kill;
        }

        /// <summary>
        /// Fails only when the league ends short of the target. Reaching the target earlier
        /// succeeds at once.
        /// </summary>
        public override SponserState State(int id)
        {
            if (this.Stat(id).LeagueEnd && this.Stat(id).Kill < this.Kill)
            {
                return SponserState.Failed;
            }

            if (this.Stat(id).Kill >= this.Kill)
            {
                return SponserState.Succeed;
            }

            return SponserState.Progress;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.kill", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "state", when }, { "kill", "" + stat.Kill } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.kill", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "kill", "" + this.Kill } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class DeathCondition : Condition
    {
        public int Death;

        public DeathCondition(int death)
        {
            this.Death = death;
        }

        /// <summary>
        /// Fails as soon as deaths exceed the limit, even mid-league, while exactly the limit is
        /// allowed. Success needs LeagueEnd, so staying under the limit shows Progress until then.
        /// </summary>
        public override SponserState State(int id)
        {
            if (this.Stat(id).Death > this.Death)
            {
                return SponserState.Failed;
            }

            if (!this.Stat(id).LeagueEnd)
            {
                return SponserState.Progress;
            }

            return SponserState.Succeed;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.death", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "state", when }, { "death", "" + stat.Death } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.death", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "death", "" + this.Death } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class WinCondition : Condition
    {
        public int Win;

        public WinCondition(int win)
        {
            this.Win = win;
        }

        /// <summary>
        /// Success is checked before LeagueEnd, so a target reached in the final games still
        /// succeeds.
        /// </summary>
        public override SponserState State(int id)
        {
            if (this.Stat(id).Win >= this.Win)
            {
                return SponserState.Succeed;
            }

            if (this.Stat(id).LeagueEnd)
            {
                return SponserState.Failed;
            }

            return SponserState.Progress;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.win", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "state", when }, { "win", "" + stat.Win } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.win", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "win", "" + this.Win } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class ChampCondition : Condition
    {
        public int Use;
        public List<string> Champs;

        public ChampCondition(int use, List<string> champ)
        {
            this.Use = use;
            this.Champs = champ;
        }

        /// <summary>
        /// Sums current-season uses across all listed champions into one total, so uses of any of
        /// them count. A name listed twice counts twice.
        /// </summary>
        private int Count(int id)
        {
            return this.Champs.Sum(c => this.Stat(id).UseCount(c));
        }

        public override SponserState State(int id)
        {
            if (this.Count(id) >= this.Use)
            {
                return SponserState.Succeed;
            }

            if (this.Stat(id).LeagueEnd)
            {
                return SponserState.Failed;
            }

            return SponserState.Progress;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.champ", I18n.Info.Table);

            // Shows the same combined use total that Count compares against the target.
            var values = new Dictionary<string, string>() { { "state", when }, { "use", "" + this.Champs.Sum(c => stat.UseCount(c)) } };
            return str.Build(values);
        }

        public override string ToString()
        {
            // Each champion name goes through ToEnLower behind the champion. key prefix, and the
            // localized names are joined with commas.
            var champs = string.Join(",", this.Champs.Select(c => I18n.Info.Table.Get("champion." + c.ToEnLower())));

            var str = new I18nString("sponser.condition.champ", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "champs", champs }, { "use", "" + this.Use } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class ShutoutCondition : Condition
    {
        public int Value;

        public ShutoutCondition(int value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Compares the ShutoutWin count that ApplyMatch adds to for wins where loseSet is 0.
        /// </summary>
        public override SponserState State(int id)
        {
            if (this.Stat(id).ShutoutWin >= this.Value)
            {
                return SponserState.Succeed;
            }

            if (this.Stat(id).LeagueEnd)
            {
                return SponserState.Failed;
            }

            return SponserState.Progress;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.shutout", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "state", when }, { "value", "" + stat.ShutoutWin } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.shutout", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "value", "" + this.Value } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class WinStreakCondition : Condition
    {
        public int Value;

        public WinStreakCondition(int value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Uses MaxWinStreak, so a streak that reached the target and then broke still counts.
        /// </summary>
        public override SponserState State(int id)
        {
            if (this.Stat(id).MaxWinStreak >= this.Value)
            {
                return SponserState.Succeed;
            }

            if (this.Stat(id).LeagueEnd)
            {
                return SponserState.Failed;
            }

            return SponserState.Progress;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.win_streak", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "state", when }, { "streak", "" + stat.MaxWinStreak } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.win_streak", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "streak", "" + this.Value } };

            return str.Build(values);
        }
    }

    [System.Serializable]
    public class LoseStreakCondition : Condition
    {
        public int Value;

        public LoseStreakCondition(int value)
        {
            this.Value = value;
        }

        /// <summary>
        /// The sense is reversed here: reaching the lose-streak limit fails at once, and avoiding
        /// it until the league ends succeeds.
        /// </summary>
        public override SponserState State(int id)
        {
            if (this.Stat(id).MaxLoseStreak >= this.Value)
            {
                return SponserState.Failed;
            }

            if (this.Stat(id).LeagueEnd)
            {
                return SponserState.Succeed;
            }

            return SponserState.Progress;
        }

        protected override string BuildState(string when, ConditionStat stat)
        {
            var str = new I18nString("sponser.condition_state.lose_streak", I18n.Info.Table);

            // Shows the longest lose streak so far, not the current one.
            var values = new Dictionary<string, string>() { { "state", when }, { "streak", "" + stat.MaxLoseStreak } };
            return str.Build(values);
        }

        public override string ToString()
        {
            var str = new I18nString("sponser.condition.lose_streak", I18n.Info.Table);

            var values = new Dictionary<string, string>() { { "streak", "" + this.Value } };

            return str.Build(values);
        }
    }
}
