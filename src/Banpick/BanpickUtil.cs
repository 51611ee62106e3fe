/*
 * Learns and applies scoring models for a champion draft, and runs that draft between two teams.
 * The IModel classes keep LineModel cells, or plain floats, indexed by champion alone or by
 * champion together with a teammate, opponent, property or strategy part. Predict turns the
 * current picks into one blue-minus-red score. The score-taking Fit compares that prediction with
 * the real score gap and spreads 30% of the error back over the same cells. BanpickUtil walks a
 * fixed turn table, asks the acting side's IBanPick for each choice and reports every choice to
 * both sides. PickInfo, GameResultData and the Linear, Pair and ChampSet learners carry the data
 * these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Banpick {

    /// <summary>
    /// Per-champion model: one LineModel per champion index, each fed the player's stat sum. Blue
    /// players add to the prediction and red players subtract from it.
    /// </summary>
    [Serializable]
    internal class StatTierModel : IModel {
        public List<LineModel> Tiers = new List<LineModel>();

        /// <summary>
        /// Fills all 60 slots up front, so any champion index below 60 can be read or updated
        /// before training.
        /// </summary>
        public StatTierModel() {
            for (int i = 0; i < 60; i++) {
                Tiers.Add(new LineModel());
            }
        }

        /// <summary>
        /// Merge returns a value that is stored back into the same index. Both models must
        /// therefore hold at least 60 entries.
        /// </summary>
        public void Merge(StatTierModel model) {
            for (int i = 0; i < 60; i++) {
                Tiers[i] = Tiers[i].Merge(model.Tiers[i]);
            }
        }

        /// <summary>
        /// Learns from the error of the current prediction, so results depend on the model's state.
        /// Example: blue 3, red 1, predicted 0.5 gives a weight of (3 - 1 - 0.5) * 0.3 = 0.45.
        /// </summary>
        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) {
            var predict = Predict(blue, red, blueStrategy, redStrategy);
            var weight = (blueScore - redScore - predict) * 0.3f;
            Fit(blue, red, blueStrategy, redStrategy, weight);
        }

        /// <summary>
        /// Each team gets half the weight, shared among its players in proportion to their stat
        /// sums. Example: half = 1 and stats 10 and 30 (total 40) give 0.25 to the first player,
        /// and the last player takes the remaining 0.75.
        /// </summary>
        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) {
            var half = weight * 0.5f;
            var totalBlue = blue.Sum(b => b.Cache.GetStatSum(b.ChampIndex));
            var totalRed = red.Sum(r => r.Cache.GetStatSum(r.ChampIndex));
            var rest1 = half;
            var rest2 = half;

            for (int i = 0; i < blue.Count; i++) {
                var model = blue[i];
                var stat = model.Cache.GetStatSum(model.ChampIndex);
                // The last player takes whatever is left of the half instead of its own ratio, so
                // the team's shares add up to exactly half despite float rounding.
                var weighted = i != blue.Count - 1 ? half * stat / totalBlue : rest1;
                Tiers[model.ChampIndex] = Tiers[model.ChampIndex].Update(stat, weighted);
                rest1 -= weighted;
            }

            for (int i = 0; i < red.Count; i++) {
                var model = red[i];
                var stat = model.Cache.GetStatSum(model.ChampIndex);
                var weighted = i != red.Count - 1 ? half * stat / totalRed : rest2;
                // Red's share is negated so that, seen by blue, a blue win pushes red champions
                // the other way.
                Tiers[model.ChampIndex] = Tiers[model.ChampIndex].Update(stat, -weighted);
                rest2 -= weighted;
            }
        }

        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy) {
            var score = 0f;
            // Blue minus red: a positive result favours blue, matching the sign of blueScore -
            // redScore used in Fit.
            foreach (PickInfo model in blue) {
                score += Tiers[model.ChampIndex].Get(model.Cache.GetStatSum(model.ChampIndex));
            }

            foreach (PickInfo model in red) {
                score -= Tiers[model.ChampIndex].Get(model.Cache.GetStatSum(model.ChampIndex));
            }

            return score;
        }
    }

    /// <summary>
    /// Teammate-pair model: cell [a, b] learns from the combined stat sum of two players on the
    /// same team.
    /// </summary>
    [Serializable]
    internal class PairModel : IModel {
        /// <summary>
        /// Cells start zeroed (LineModel is a struct), so Merge, Update and Get work on them at once.
        /// </summary>
        public LineModel[,] Pairs = new LineModel[50, 50];

        public void Merge(PairModel model) {
            for (int i = 0; i < 50; i++) {
                for (int j = 0; j < 50; j++) {
                    Pairs[i, j] = Pairs[i, j].Merge(model.Pairs[i, j]);
                }
            }
        }

        /// <summary>
        /// Same residual step as the other models: 30% of the gap between the actual and the
        /// predicted score difference.
        /// </summary>
        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) {
            var predict = Predict(blue, red, blueStrategy, redStrategy);
            var weight = (blueScore - redScore - predict) * 0.3f;
            Fit(blue, red, blueStrategy, redStrategy, weight);
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) {
            var half = weight * 0.5f;
            // Counts unordered pairs, n(n-1)/2. The loops below visit each pair in both orders, so
            // each team's updates add up to twice half, which is the full weight. Example: 3
            // players give count 3 and 6 updates of half/3 each.
            var count = blue.Count * (blue.Count - 1) / 2;
            foreach (var c in blue) {
                foreach (var d in blue) {
                    // Compares references, so only the same PickInfo object is skipped. Two
                    // separate PickInfo objects with the same champion still form a pair.
                    if (c == d)
                        continue;
                    var stat = c.Cache.GetStatSum(c.ChampIndex) + d.Cache.GetStatSum(d.ChampIndex);
                    Pairs[c.ChampIndex, d.ChampIndex] = Pairs[c.ChampIndex, d.ChampIndex].Update(stat, half / count);
                }
            }

            foreach (var c in red) {
                foreach (var d in red) {
                    if (c == d)
                        continue;
                    var stat = c.Cache.GetStatSum(c.ChampIndex) + d.Cache.GetStatSum(d.ChampIndex);
                    // Red pairs receive the same-sized update with the opposite sign.
                    Pairs[c.ChampIndex, d.ChampIndex] = Pairs[c.ChampIndex, d.ChampIndex].Update(stat, -half / count);
                }
            }
        }

        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy) {
            var score = 0f;
            foreach (var c in blue) {
                foreach (var d in blue) {
                    if (c == d)
                        continue;
                    var stat = c.Cache.GetStatSum(c.ChampIndex) + d.Cache.GetStatSum(d.ChampIndex);
                    // Both orders of each teammate pair are read, matching how Fit writes both [c,
                    // d] and [d, c].
                    score += Pairs[c.ChampIndex, d.ChampIndex].Get(stat);
                }
            }

            foreach (var c in red) {
                foreach (var d in red) {
                    if (c == d)
                        continue;
                    var stat = c.Cache.GetStatSum(c.ChampIndex) + d.Cache.GetStatSum(d.ChampIndex);
                    score -= Pairs[c.ChampIndex, d.ChampIndex].Get(stat);
                }
            }

            return score;
        }
    }

    /// <summary>
    /// Matchup model: cell [x, y] learns from the stat difference between champion x's player and
    /// an opposing champion y's player.
    /// </summary>
    [Serializable]
    internal class CounterModel : IModel {
        public LineModel[,] Pairs = new LineModel[50, 50];

        public void Merge(CounterModel model) {
            for (int i = 0; i < 50; i++) {
                for (int j = 0; j < 50; j++) {
                    Pairs[i, j] = Pairs[i, j].Merge(model.Pairs[i, j]);
                }
            }
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) {
            var predict = Predict(blue, red, blueStrategy, redStrategy);
            var weight = (blueScore - redScore - predict) * 0.3f;
            Fit(blue, red, blueStrategy, redStrategy, weight);
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) {
            // Unlike the other models the weight is not halved. Each blue-red pair gets
            // weight/count with count = blue × red. Example: 3v3 with weight 0.9 gives 0.1 per
            // pair.
            var half = weight;
            var count = blue.Count * red.Count;
            foreach (var c in blue) {
                foreach (var d in red) {
                    var stat1 = c.Cache.GetStatSum(c.ChampIndex);
                    var stat2 = d.Cache.GetStatSum(d.ChampIndex);
                    Pairs[c.ChampIndex, d.ChampIndex] = Pairs[c.ChampIndex, d.ChampIndex].Update(stat1 - stat2, half / count);
                    // The mirrored cell is trained from red's point of view, with the stat
                    // difference reversed and a negated weight.
                    Pairs[d.ChampIndex, c.ChampIndex] = Pairs[d.ChampIndex, c.ChampIndex].Update(stat2 - stat1, -half / count);
                }
            }
        }

        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy) {
            var score = 0f;
            foreach (var c in blue) {
                foreach (var d in red) {
                    // Only the [blue, red] orientation is read here. The mirrored cells written in
                    // Fit enter predictions only for a game in which those champions appear on the
                    // other sides.
                    score += Pairs[c.ChampIndex, d.ChampIndex].Get(c.Cache.GetStatSum(c.ChampIndex) - d.Cache.GetStatSum(d.ChampIndex));
                }
            }

            return score;
        }
    }

    /// <summary>
    /// Champion-by-property model: the second index comes from each player's HasProp entries, and
    /// the property value is used directly as a column.
    /// </summary>
    [Serializable]
    internal class PropertyModel : IModel {
        public LineModel[,] Pairs = new LineModel[50, 50];

        public void Merge(PropertyModel model) {
            for (int i = 0; i < 50; i++) {
                for (int j = 0; j < 50; j++) {
                    Pairs[i, j] = Pairs[i, j].Merge(model.Pairs[i, j]);
                }
            }
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) {
            var predict = Predict(blue, red, blueStrategy, redStrategy);
            var weight = (blueScore - redScore - predict) * 0.3f;
            Fit(blue, red, blueStrategy, redStrategy, weight);
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) {
            // Half goes to each team, divided evenly across players and then across each player's
            // properties.
            var half = weight * 0.5f;
            foreach (var c in blue) {
                // Players with no properties are skipped, which also keeps the division by
                // HasProp.Count away from zero.
                if (c.Cache.HasProp.Count == 0)
                    continue;
                foreach (var prop in c.Cache.HasProp) {
                    var stat = c.Cache.GetStatSum(c.ChampIndex);
                    Pairs[c.ChampIndex, prop] = Pairs[c.ChampIndex, prop].Update(stat, half / blue.Count / c.Cache.HasProp.Count);
                }
            }

            foreach (var c in red) {
                if (c.Cache.HasProp.Count == 0)
                    continue;
                foreach (var prop in c.Cache.HasProp) {
                    var stat = c.Cache.GetStatSum(c.ChampIndex);
                    Pairs[c.ChampIndex, prop] = Pairs[c.ChampIndex, prop].Update(stat, -half / blue.Count / c.Cache.HasProp.Count);
                }
            }
        }

        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy) {
            var score = 0f;
            foreach (var c in blue) {
                // A player with an empty HasProp adds nothing to the score.
                foreach (var prop in c.Cache.HasProp) {
                    var stat = c.Cache.GetStatSum(c.ChampIndex);
                    score += Pairs[c.ChampIndex, prop].Get(stat);
                }
            }

            foreach (var c in red) {
                foreach (var prop in c.Cache.HasProp) {
                    var stat = c.Cache.GetStatSum(c.ChampIndex);
                    score -= Pairs[c.ChampIndex, prop].Get(stat);
                }
            }

            return score;
        }
    }

    /// <summary>
    /// Champion-versus-strategy model. The 9 columns are three blocks of three: Timing in 0–2,
    /// Combo in 3–5 and Distance in 6–8, so each enum value must lie in 0..2 to stay in range.
    /// </summary>
    [Serializable]
    internal class StrategyTierModel : IModel {
        public LineModel[,] Pairs = new LineModel[50, 9];

        public void Merge(StrategyTierModel model) {
            for (int i = 0; i < 50; i++) {
                for (int j = 0; j < 9; j++) {
                    Pairs[i, j] = Pairs[i, j].Merge(model.Pairs[i, j]);
                }
            }
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) {
            var predict = Predict(blue, red, blueStrategy, redStrategy);
            var weight = (blueScore - redScore - predict) * 0.3f;
            Fit(blue, red, blueStrategy, redStrategy, weight);
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) {
            // Half the weight is split over the three strategy parts each player is updated
            // against.
            var score = weight * 0.5f / 3;
            foreach (var c in blue) {
                var stat = c.Cache.GetStatSum(c.ChampIndex);
                // Blue champions are scored against the red team's strategy, not their own.
                Pairs[c.ChampIndex, (int)redStrategy.Timing] = Pairs[c.ChampIndex, (int)redStrategy.Timing].Update(stat, score);
                Pairs[c.ChampIndex, (int)redStrategy.Combo + 3] = Pairs[c.ChampIndex, (int)redStrategy.Combo + 3].Update(stat, score);
                Pairs[c.ChampIndex, (int)redStrategy.Distance + 6] = Pairs[c.ChampIndex, (int)redStrategy.Distance + 6].Update(stat, score);
            }

            foreach (var c in red) {
                var stat = c.Cache.GetStatSum(c.ChampIndex);
                // Red players are updated with the opposite sign to blue here.
                Pairs[c.ChampIndex, (int)blueStrategy.Timing] = Pairs[c.ChampIndex, (int)blueStrategy.Timing].Update(stat, -score);
                Pairs[c.ChampIndex, (int)blueStrategy.Combo + 3] = Pairs[c.ChampIndex, (int)blueStrategy.Combo + 3].Update(stat, -score);
                Pairs[c.ChampIndex, (int)blueStrategy.Distance + 6] = Pairs[c.ChampIndex, (int)blueStrategy.Distance + 6].Update(stat, -score);
            }
        }

        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy) {
            var score = 0f;
            foreach (var c in blue) {
                var stat = c.Cache.GetStatSum(c.ChampIndex);
                score += Pairs[c.ChampIndex, (int)redStrategy.Timing].Get(stat);
                score += Pairs[c.ChampIndex, (int)redStrategy.Combo + 3].Get(stat);
                score += Pairs[c.ChampIndex, (int)redStrategy.Distance + 6].Get(stat);
            }

            foreach (var c in red) {
                var stat = c.Cache.GetStatSum(c.ChampIndex);
                // Red contributions are subtracted, matching the negative sign used for red in
                // Fit.
                score -= Pairs[c.ChampIndex, (int)blueStrategy.Timing].Get(stat);
                score -= Pairs[c.ChampIndex, (int)blueStrategy.Combo + 3].Get(stat);
                score -= Pairs[c.ChampIndex, (int)blueStrategy.Distance + 6].Get(stat);
            }

            return score;
        }
    }

    /// <summary>
    /// Strategy-matchup model with no champion data: a plain float for each pair of blue and red
    /// strategies, stored in a 27×27 table.
    /// </summary>
    [Serializable]
    internal class StrategyModel : IModel {
        public float[,] Pairs = new float[27, 27];

        public void Merge(StrategyModel model) {
            for (int i = 0; i < 27; i++) {
                for (int j = 0; j < 27; j++) {
                    // Merging is a plain sum, so combining two models adds up what each learned.
                    Pairs[i, j] += model.Pairs[i, j];
                }
            }
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) {
            var predict = Predict(blue, red, blueStrategy, redStrategy);
            var weight = (blueScore - redScore - predict) * 0.3f;
            Fit(blue, red, blueStrategy, redStrategy, weight);
        }

        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) {
            // The full residual is added directly, with no halving and no LineModel. The cell
            // therefore builds up the sum of the past corrections for this strategy pairing.
            var score = weight;
            // Reads the three parts as base-3 digits. Example: Timing 2, Combo 1, Distance 0 gives
            // 2 + 3 + 0 = 5. Values in 0..2 give 0..26, which fits the 27 rows.
            var blueFixed = (int)blueStrategy.Timing + (int)blueStrategy.Combo * 3 + (int)blueStrategy.Distance * 9;
            var redFixed = (int)redStrategy.Timing + (int)redStrategy.Combo * 3 + (int)redStrategy.Distance * 9;
            Pairs[blueFixed, redFixed] += score;
        }

        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy) {
            var blueFixed = (int)blueStrategy.Timing + (int)blueStrategy.Combo * 3 + (int)blueStrategy.Distance * 9;
            var redFixed = (int)redStrategy.Timing + (int)redStrategy.Combo * 3 + (int)redStrategy.Distance * 9;
            // Returns only the learned strategy-pair value. The pick lists are not used.
            return Pairs[blueFixed, redFixed];
        }
    }

    /// <summary>
    /// One player's pick: that player's cached stats and the champion's index in the game config.
    /// </summary>
    public class PickInfo {
        public AthleteCache Cache;
        public int ChampIndex;

        public PickInfo(Athlete athlete, string champ) {
            Cache = new AthleteCache(athlete);
            // Resolves the champion name to its config index once, so later model lookups use the
            // integer.
            ChampIndex = Store.Global.Config.Game.GetChampionIndex(champ);
        }

        public PickInfo(AthleteCache cache, int idx) {
            Cache = cache;
            ChampIndex = idx;
        }

        public Athlete Athlete {
            // Looked up from the global store again on each read and not cached.
            get { return Store.Global.Get<Athlete>(Cache.ID); }
        }

        public ChampionInfo Champ {
            get { return Store.Global.Config.Game.GetChampion(ChampIndex); }
        }
    }

    public static class BanpickUtil {
        /// <summary>
        /// Turn table: side, a count and whether the turn is a pick (true) or a ban (false).
        /// RunBanpick performs one action per entry and stops at the first entry whose count is 0.
        /// Apart from that stop check it does not read the count.
        /// </summary>
        static readonly (TeamType, int, bool)[] Turns2v2 = {
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, true),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, true),
            (TeamType.Red, 0, true),
        };

        /// <summary>
        /// 3v3: two bans, then six picks, ended by the zero-count entry.
        /// </summary>
        static readonly (TeamType, int, bool)[] Turns3v3 = {
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 2, true),
            (TeamType.Red, 1, true),
            (TeamType.Blue, 2, true),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, true),
            (TeamType.Red, 0, true),
        };

        /// <summary>
        /// 4v4: four opening bans, then eight picks.
        /// </summary>
        static readonly (TeamType, int, bool)[] Turns4v4 = {
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 2, true),
            (TeamType.Red, 1, true),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, true),
            (TeamType.Blue, 2, true),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, true),
            (TeamType.Red, 0, true),
        };

        /// <summary>
        /// 4v4 with a second ban phase of two bans after the first four picks, giving 6 bans and 8
        /// picks.
        /// </summary>
        static readonly (TeamType, int, bool)[] Turns4v4Mid = {
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 2, true),
            (TeamType.Red, 1, true),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, false),
            (TeamType.Blue, 1, false),
            (TeamType.Red, 1, true),
            (TeamType.Blue, 2, true),
            (TeamType.Blue, 1, true),
            (TeamType.Red, 1, true),
            (TeamType.Red, 0, true),
        };

        /// <summary>
        /// Matches the number of turns before the terminating entry in each table: 6, 8, 12 and 14
        /// for rules 0 to 3. Any other rule throws.
        /// </summary>
        public static int GetNeedChampCount(int rule) {
            switch (rule) {
                case 0:
                    return 6;
                case 1:
                    return 8;
                case 2:
                    return 12;
                case 3:
                    return 14;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Unlike GetNeedChampCount, this does not throw: any rule other than 0, 1 or 2, negatives
        /// included, gets the 4v4 table with the second ban phase.
        /// </summary>
        public static (TeamType, int, bool)[] GetTurns(int rule) {
            if (0 == rule)
                return Turns2v2;
            if (1 == rule)
                return Turns3v3;
            if (2 == rule)
                return Turns4v4;
            return Turns4v4Mid;
        }

        /// <summary>
        /// Builds PickInfo entries for every champion on one team, in the order FindChampions
        /// returns them.
        /// </summary>
        static List<PickInfo> GetPick(Game game, TeamType team) {
            var infos = new List<PickInfo>();
            var champs = game.FindChampions(c => c.Team == team);
            foreach (var champ in champs) {
                infos.Add(new PickInfo(champ.Athlete, champ.InfoIndex));
            }

            return infos;
        }

        /// <summary>
        /// Writes the model's blue-minus-red prediction for a finished game to the log. It does
        /// nothing when no model is given.
        /// </summary>
        public static void LogWinLose(IModel network, Game game) {
            if (null == network)
                return;

            var blue = GetPick(game, TeamType.Blue);
            var red = GetPick(game, TeamType.Red);
            var win = network.Predict(blue, red, game.BlueStrategy, game.RedStrategy);
            Debug.Log($"Blue Win Point : {win}");
        }

        /// <summary>
        /// Runs a full draft. The same object may serve both sides, and then each step is sent to
        /// it only once. The return value is each side's GetBest result, not the lists built up
        /// during the turns.
        /// </summary>
        public static (List<PickInfo>, List<PickInfo>) RunBanpick(IBanPick blueBanpick, IBanPick redBanpick, Game game, int rule) {
            var blue = game.BlueTeam;
            var red = game.RedTeam;
            // Players per side: rule 0 gives 2, rule 1 gives 3, and rules 2 and up are capped at
            // 4.
            var athleteCount = Mathf.Min(4, rule + 2);
            var turns = GetTurns(rule);

            // Every blue athlete is registered before any red athlete, and with both objects, so
            // both sides start from the same roster.
            for (int i = 0; i < athleteCount; i++) {
                blueBanpick.Add(blue.Athletes[i], TeamType.Blue);
                if (blueBanpick != redBanpick) {
                    redBanpick.Add(blue.Athletes[i], TeamType.Blue);
                }
            }

            for (int i = 0; i < athleteCount; i++) {
                blueBanpick.Add(red.Athletes[i], TeamType.Red);
                if (blueBanpick != redBanpick) {
                    redBanpick.Add(red.Athletes[i], TeamType.Red);
                }
            }

            var blueChamp = new List<ChampionInfo>();
            var redChamp = new List<ChampionInfo>();

            foreach (var turn in turns) {
                var (team, count, isPick) = turn;
                // A count of 0 marks the end of the table, and the draft stops there.
                if (0 == count)
                    break;

                if (isPick) {
                    if (TeamType.Blue == team) {
                        // The second argument is true whenever the sides use different objects.
                        // When they share one, it depends on whether the team ID is non-zero.
                        var blueBest = blueBanpick.RecommendPick(TeamType.Blue, blueBanpick != redBanpick || blue.ID != 0);
                        // The next pick goes to the athlete whose position equals the number of
                        // champions already picked, so athletes get champions in roster order.
                        blueBanpick.Pick(blueBest, TeamType.Blue, blue.Athletes[blueChamp.Count]);
                        if (blueBanpick != redBanpick) {
                            // Both objects learn every choice so their drafts stay the same;
                            // skipping this would let one side recommend an already-taken
                            // champion.
                            redBanpick.Pick(blueBest, TeamType.Blue, blue.Athletes[blueChamp.Count]);
                        }

                        blueChamp.Add(blueBest);
                    } else {
                        var redBest = redBanpick.RecommendPick(TeamType.Red, blueBanpick != redBanpick || red.ID != 0);
                        blueBanpick.Pick(redBest, TeamType.Red, red.Athletes[redChamp.Count]);
                        if (blueBanpick != redBanpick) {
                            redBanpick.Pick(redBest, TeamType.Red, red.Athletes[redChamp.Count]);
                        }

                        redChamp.Add(redBest);
                    }
                } else {
                    if (TeamType.Blue == team) {
                        var blueBest = blueBanpick.RecommendBan(TeamType.Blue, blueBanpick != redBanpick || blue.ID != 0);
                        blueBanpick.Ban(blueBest);
                        if (blueBanpick != redBanpick) {
                            redBanpick.Ban(blueBest);
                        }

                        // The ban is recorded on the game by name, so GameResultData can copy it
                        // later.
                        game.BlueBan.Add(blueBest.Name);
                    } else {
                        var redBest = redBanpick.RecommendBan(TeamType.Red, blueBanpick != redBanpick || red.ID != 0);
                        blueBanpick.Ban(redBest);
                        if (blueBanpick != redBanpick) {
                            redBanpick.Ban(redBest);
                        }

                        game.RedBan.Add(redBest.Name);
                    }
                }
            }

            var bluePick = blueBanpick.GetBest(TeamType.Blue);
            var redPick = redBanpick.GetBest(TeamType.Red);
            return (bluePick, redPick);
        }
    }

    /// <summary>
    /// Base class for draft-evaluating networks. Subclasses supply the scoring and learning, and
    /// Adjust(Game) turns a finished game into the pick lists and scores they learn from.
    /// </summary>
    [Serializable]
    public abstract class INetwork {
        public abstract float GetWeightSum(List<PickInfo> picked);
        public abstract float GetWeightSum(List<PickInfo> picked, List<PickInfo> enemyPicked);
        public abstract float GetWeightDiff(List<PickInfo> my, List<PickInfo> enemy);
        public abstract float GetTierValue(string champ);
        public abstract void SoftReset();
        public abstract void CheckSoftReset();
        public abstract void Adjust(List<PickInfo> bluePick, List<PickInfo> redPick, int blueScore, int redScore);

        /// <summary>
        /// Builds pick lists the same way as BanpickUtil.GetPick.
        /// </summary>
        List<PickInfo> GetPick(Game game, TeamType team) {
            var infos = new List<PickInfo>();
            var champs = game.FindChampions(c => c.Team == team);
            foreach (var champ in champs) {
                infos.Add(new PickInfo(champ.Athlete, champ.InfoIndex));
            }

            return infos;
        }

        /// <summary>
        /// Uses the game's final blue and red scores as the learning target.
        /// </summary>
        public void Adjust(Game game) {
            var blue = GetPick(game, TeamType.Blue);
            var red = GetPick(game, TeamType.Red);
            Adjust(blue, red, game.BlueScore, game.RedScore);
        }
    }

    /// <summary>
    /// Serializable snapshot of one finished game: app version, scores, the athletes and champion
    /// names of both sides, bans and strategies.
    /// </summary>
    [Serializable]
    public class GameResultData {
        public string Version;
        public int BlueScore;
        public int RedScore;

        public List<AthleteCache> BlueAthlete = new List<AthleteCache>();
        public List<string> BlueChamp = new List<string>();

        public List<AthleteCache> RedAthlete = new List<AthleteCache>();
        public List<string> RedChamp = new List<string>();

        public List<string> BlueBan = new List<string>();
        public List<string> RedBan = new List<string>();

        public Strategy BlueStrategy;
        public Strategy RedStrategy;

        public GameResultData(Game game) {
            Version = Store.Global.AppVersion;
            // Copies the ban lists, so later changes to the game's lists do not change the
            // snapshot. These copies replace the empty lists created by the field initialisers.
            BlueBan = new List<string>(game.BlueBan);
            RedBan = new List<string>(game.RedBan);

            BlueStrategy = game.BlueStrategy;
            RedStrategy = game.RedStrategy;

            var blue = game.FindChampions(c => c.Team == TeamType.Blue);
            // Athletes and champion names are added together, so index i of BlueAthlete and index
            // i of BlueChamp describe the same player.
            foreach (var c in blue) {
                BlueAthlete.Add(c.Athlete);
                BlueChamp.Add(c.GetInfo().Name);
            }

            var red = game.FindChampions(c => c.Team == TeamType.Red);
            foreach (var c in red) {
                RedAthlete.Add(c.Athlete);
                RedChamp.Add(c.GetInfo().Name);
            }

            BlueScore = game.BlueScore;
            RedScore = game.RedScore;
        }
    }

    /// <summary>
    /// One-coefficient linear learner, f(x) = Coef × x, with the coefficient starting at 0.05.
    /// </summary>
    [Serializable]
    internal class Linear {
        public float Coef = 0.05f;
        const float K = 0.6f;

        public float Get(float x) {
            return Coef * x;
        }

        /// <summary>
        /// Gives this term a share of totalDelta equal to its share of total, works out the
        /// coefficient that would produce that new output at x, and moves 60% of the way toward it.
        /// Example: Coef 0.05, x 10, total 2, totalDelta 1 gives Get 0.5, delta 0.25 and a target
        /// of 0.075, so Coef becomes 0.065.
        /// </summary>
        public void Adjust(float x, float total, float totalDelta) {
            var ratio = Get(x) / total;
            var delta = totalDelta * ratio;
            var coef = (Get(x) + delta) / x;
            Coef = Mathf.Lerp(Coef, coef, K);
        }
    }

    /// <summary>
    /// An attack term and a defence term, each with its own linear coefficient.
    /// </summary>
    [Serializable]
    internal class Pair {
        public Linear Attack = new Linear();
        public Linear Defence = new Linear();

        public float Score(int atk, int def) {
            return Attack.Get(atk) + Defence.Get(def);
        }
    }

    /// <summary>
    /// Per-champion record: a base Tier plus an attack/defence Pair for each target name. Pairs are
    /// created the first time a target is used.
    /// </summary>
    [Serializable]
    internal class ChampSet {
        public float Tier = 1;
        readonly Dictionary<string, Pair> ByTarget = new Dictionary<string, Pair>();
        const float K = 0.1f;

        public void Adjust(float delta) {
            // Moves Tier by 10% of the given delta.
            Tier += delta * K;
        }

        public float Score(string target, int atk, int def) {
            // Reading a score for an unknown target also adds a new default Pair for it, so this
            // call changes ByTarget.
            if (!ByTarget.ContainsKey(target))
                ByTarget.Add(target, new Pair());
            return ByTarget[target].Score(atk, def);
        }

        /// <summary>
        /// Mean of all attack and defence coefficients. It falls back to 0.05, the Linear default,
        /// when the sum is zero, which includes the case of no targets.
        /// </summary>
        public float AverCoef {
            get {
                float weight = 0;
                foreach (var kv in ByTarget) {
                    weight += kv.Value.Attack.Coef + kv.Value.Defence.Coef;
                }

                if (weight == 0)
                    return 0.05f;

                return weight / (Mathf.Max(1, ByTarget.Count) * 2);
            }
        }

        public float GetAllScore(int atk, int def) {
            float score = 0;
            foreach (var kv in ByTarget) {
                score += kv.Value.Attack.Get(atk) + kv.Value.Defence.Get(def);
            }

            // Tier plus the mean per-term score. With no targets the Max(1, …) keeps the divisor
            // at 2 and the result is Tier. Example: one target with both coefficients 0.05, atk 10
            // and def 20 gives 1 + 1.5 / 2 = 1.75.
            return Tier + score / (Mathf.Max(1, ByTarget.Count) * 2);
        }

        public void Adjust(string target, int atk, int def, float total, float delta) {
            if (!ByTarget.ContainsKey(target))
                ByTarget.Add(target, new Pair());
            // Attack and defence each receive a share of the same total and delta, based on their
            // own inputs.
            ByTarget[target].Attack.Adjust(atk, total, delta);
            ByTarget[target].Defence.Adjust(def, total, delta);
        }
    }
}
