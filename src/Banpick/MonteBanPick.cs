/*
 * Recommends bans and picks for a draft by Monte Carlo rollouts followed by minimax. It tracks the
 * patch's champion indices, each side's picks, the bans and the remaining pool. For the current
 * state it reads from the turn table for Rule which side moves and whether that move is a ban or a
 * pick. MonteCarlo plays K random drafts to the end and stores them in a Trie, then runs
 * alpha-beta minimax over that trie for each candidate, scoring finished drafts through
 * GetWeightDiff. Champions are matched to athletes by list position after every ordering of the
 * picks has been tried.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Banpick
{
    public class MonteBanPick : IBanPick
    {
        /// <summary>
        /// Champion indices for the patch, converted from names through the config.
        /// </summary>
        readonly List<int> Champions;
        /// <summary>
        /// Starts as every patch champion; Ban, GlobalBan and Pick remove entries, and MonteCarlo
        /// draws its candidates from what is left.
        /// </summary>
        readonly List<int> Remains;
        readonly INewNetwork Network;
        readonly RandomWrapper Rnd;
        /// <summary>
        /// Athletes in the order Add received them; position i is paired with the champion at
        /// position i of an ordering.
        /// </summary>
        readonly List<AthleteCache> Blue = new List<AthleteCache>();
        readonly List<AthleteCache> Red = new List<AthleteCache>();
        readonly List<int> BluePick = new List<int>();
        readonly List<int> RedPick = new List<int>();
        readonly List<int> Banned = new List<int>();
        /// <summary>
        /// Number of rollouts per recommendation.
        /// </summary>
        readonly int K;
        readonly int Rule;
        /// <summary>
        /// Global bans sit in Banned like normal bans, but GetNowTurn subtracts this count so they
        /// do not advance the turn table.
        /// </summary>
        int GlobalBanCount;
        GameConfig Config;
        Strategy BlueStrategy;
        Strategy RedStrategy;

        /// <summary>
        /// A k of 0 falls back to 1000 rollouts instead of none; the default is 100000.
        /// </summary>
        public MonteBanPick(INewNetwork network, GameConfig config, int patch, RandomWrapper rnd, int rule, int k = 100000)
        {
            Network = network;
            Champions = config.GetChampionsByPatch(patch).Select((info) => config.GetChampionIndex(info.Name)).ToList();
            Remains = new List<int>(Champions);
            Config = config;
            K = k;
            if (K == 0)
            {
                K = 1000;
            }
            Rule = rule;
            Rnd = rnd;
        }

        public void SetStrategy(Strategy blue, Strategy red)
        {
            BlueStrategy = blue;
            RedStrategy = red;
        }

        public void ApplyRandomWeight(RangeInfo range)
        {
        }

        public void Add(Athlete athlete, TeamType team)
        {
            if (team == TeamType.Blue)
            {
                Blue.Add(new AthleteCache(athlete));
            }
            else
            {
                Red.Add(new AthleteCache(athlete));
            }
        }

        public void Ban(ChampionInfo champ)
        {
            int id = Config.GetChampionIndex(champ.Name);
            Banned.Add(id);
            Remains.Remove(id);
        }

        /// <summary>
        /// Adding to Banned and removing from Remains keeps rollouts from choosing the champion, as
        /// for a normal ban.
        /// </summary>
        public void GlobalBan(ChampionInfo champ)
        {
            int id = Config.GetChampionIndex(champ.Name);
            Banned.Add(id);
            Remains.Remove(id);
            GlobalBanCount++;
        }

        /// <summary>
        /// Copies of the pick lists are passed in, and the returned ordering is paired with this
        /// team's athletes by index.
        /// </summary>
        public List<PickInfo> GetBest(TeamType team, bool rev = false)
        {
            List<AthleteCache> athletes = team == TeamType.Blue ? Blue : Red;
            List<int> myPick = team == TeamType.Blue ? BluePick : RedPick;
            List<int> enemyPick = team == TeamType.Blue ? RedPick : BluePick;
            var champs = GetBest(team, new List<int>(myPick), new List<int>(enemyPick));
            var res = new List<PickInfo>();
            for (int i = 0; i < champs.Count; i++)
            {
                res.Add(new PickInfo(athletes[i], champs[i]));
            }
            return res;
        }

        /// <summary>
        /// Tries every ordering of the team's champions; five picks give 120. With the Network
        /// type, or for blue, the highest ScoreSum wins. Otherwise red takes the lowest, because
        /// that ScoreSum branch builds the blue and red lineups in the same order whichever team
        /// asks.
        /// </summary>
        List<int> GetBest(TeamType team, List<int> myPicked, List<int> enemyPicked)
        {
            var permutations = GetPermutations(myPicked);

            if ((Network is Network) || team == TeamType.Blue)
            {
                return permutations.MaxBy((List<int> c) => ScoreSum(team, c, enemyPicked));
            }
            else
            {
                return permutations.MinBy((List<int> c) => ScoreSum(team, c, enemyPicked));
            }
        }

        /// <summary>
        /// Removing the champion from Remains keeps later rollouts and candidates from choosing it
        /// again.
        /// </summary>
        public void Pick(ChampionInfo champ, TeamType team, Athlete athlete)
        {
            int champId = Config.GetChampionIndex(champ.Name);
            if (team == TeamType.Blue)
            {
                BluePick.Add(champId);
            }
            else
            {
                RedPick.Add(champId);
            }
            Remains.Remove(champId);
        }

        public ChampionInfo RecommendBan(TeamType team, bool isPlayer, bool rev)
        {
            return MonteCarlo(isPlayer, rev);
        }
        
        public ChampionInfo RecommendPick(TeamType team, bool isPlayer, bool rev)
        {
            return MonteCarlo(isPlayer, rev);
        }

        /// <summary>
        /// Works on copies of the draft state, so a recommendation never changes the recorded
        /// draft.
        /// </summary>
        ChampionInfo MonteCarlo(bool isPlayer, bool rev)
        {
            List<int> scannedBlue = new List<int>(BluePick);
            List<int> scannedRed = new List<int>(RedPick);
            List<int> scannedBan = new List<int>(Banned);
            List<int> scannedRemains = new List<int>(Remains);
            var (turn, _, isPick) = GetNowTurn(scannedBlue, scannedRed, scannedBan);
            // Leaves are scored for the mover, or for its enemy when isPlayer is false, in which
            // case the choice below keeps the lowest score.
            var scored = isPlayer ? turn : TeamTypeExt.Enemy(turn);

            int choice = -1;
            float bestScore = isPlayer ? float.NegativeInfinity : float.PositiveInfinity;
            Trie trie = new Trie();
            // Each rollout gets fresh list copies because Search appends every simulated move to
            // them; the move sequence it returns goes into the trie.
            for (int i = 0; i < K; i++)
            {
                var result = Search(scannedRemains, isPlayer ? turn : TeamTypeExt.Enemy(turn), new List<int>(scannedBlue), new List<int>(scannedRed), new List<int>(scannedBan));
                
                trie.Add(result);
            }

            // Champions for which the trie returns -1 are skipped. Each remaining candidate is
            // applied to the scanned lists, searched and then removed, which restores the current
            // state before the next candidate.
            for (int i = 0; i < Remains.Count; i++)
            {
                int node = trie.GetNode(Remains[i]);
                if (node != -1)
                {
                    SearchAdd(Remains[i], turn, isPick, scannedBlue, scannedRed, scannedBan);
                    // The first reply maximises when it belongs to the scored side; rev inverts
                    // every reply.
                    bool maximize = GetNowTurn(scannedBlue, scannedRed, scannedBan).Item1 == scored;
                    float score = Minimax(scored, trie, node, scannedBlue, scannedRed, scannedBan, float.NegativeInfinity, float.PositiveInfinity, rev ? !maximize : maximize);
                    SearchRemove(turn, isPick, scannedBlue, scannedRed, scannedBan);
                    // A player keeps the highest score; otherwise the lowest is kept, matching the
                    // enemy-side scoring chosen above.
                    if (isPlayer)
                    {
                        if (bestScore < score)
                        {
                            bestScore = score;
                            choice = Remains[i];
                        }
                    }
                    else
                    {
                        if (bestScore > score)
                        {
                            bestScore = score;
                            choice = Remains[i];
                        }
                    }
                }
            }

            return Config.GetChampion(choice);
        }

        /// <summary>
        /// Applies one move: a ban goes to the ban list and a pick goes to the list of the side to
        /// move.
        /// </summary>
        void SearchAdd(int c, TeamType turn, bool isPick, List<int> blue, List<int> red, List<int> ban)
        {
            if (!isPick)
            {
                ban.Add(c);
            }
            else if (turn == TeamType.Blue)
            {
                blue.Add(c);
            }
            else
            {
                red.Add(c);
            }
        }

        /// <summary>
        /// Undoes the latest SearchAdd by removing the last element of the same list. It must be
        /// given the turn and isPick used for that add, and undos must run in reverse order of the
        /// adds.
        /// </summary>
        void SearchRemove(TeamType turn, bool isPick, List<int> blue, List<int> red, List<int> ban)
        {
            if (!isPick)
            {
                ban.RemoveAt(ban.Count - 1);
            }
            else if (turn == TeamType.Blue)
            {
                blue.RemoveAt(blue.Count - 1);
            }
            else
            {
                red.RemoveAt(red.Count - 1);
            }
        }

        /// <summary>
        /// Alpha-beta search over the rollout trie below node, changing the shared lists through
        /// matched SearchAdd and SearchRemove pairs. A count of 0 from the turn table marks a
        /// finished draft, which is scored for team.
        /// </summary>
        float Minimax(TeamType team, Trie trie, int node, List<int> blue, List<int> red, List<int> ban, float alpha, float beta, bool maximize)
        {
            var (turn, count, isPick) = GetNowTurn(blue, red, ban);

            if (count == 0)
            {
                return GetWeightDiff(team, team == TeamType.Blue ? blue : red, team == TeamType.Blue ? red : blue);
            }

            if (maximize)
            {
                float maxEval = float.NegativeInfinity;

                foreach (var (nextNode, nextValue) in trie.GetNext(node))
                {
                    SearchAdd(nextValue, turn, isPick, blue, red, ban);
                    // When the same side moves again, as with consecutive picks, the maximize flag
                    // is kept; otherwise it flips to the other side.
                    var nextTurn = GetNowTurn(blue, red, ban).Item1;
                    float eval = Minimax(team, trie, nextNode, blue, red, ban, alpha, beta, nextTurn == turn ? maximize : !maximize);
                    SearchRemove(turn, isPick, blue, red, ban);
                    maxEval = Mathf.Max(maxEval, eval);
                    // alpha and beta are passed by value, so a raised bound prunes later siblings
                    // and the subtrees below them but not the caller's loop.
                    alpha = Mathf.Max(alpha, maxEval);

                    if (alpha >= beta)
                    {
                        break;
                    }
                }

                return maxEval;
            }
            else
            {
                float minEval = float.PositiveInfinity;

                foreach (var (nextNode, nextValue) in trie.GetNext(node))
                {
                    SearchAdd(nextValue, turn, isPick, blue, red, ban);
                    // Mirrors the maximizing branch, lowering beta instead of raising alpha.
                    var nextTurn = GetNowTurn(blue, red, ban).Item1;
                    float eval = Minimax(team, trie, nextNode, blue, red, ban, alpha, beta, nextTurn == turn ? maximize : !maximize);
                    SearchRemove(turn, isPick, blue, red, ban);
                    minEval = Mathf.Min(minEval, eval);
                    beta = Mathf.Min(beta, minEval);

                    if (beta <= alpha)
                    {
                        break;
                    }
                }

                return minEval;
            }
        }

        /// <summary>
        /// Plays one random draft from the given state to the end, appending each move to the
        /// passed lists and returning the moves in turn order.
        /// </summary>
        List<int> Search(List<int> remain, TeamType myTeam, List<int> blue, List<int> red, List<int> ban)
        {
            List<int> copy = new List<int>();
            for (int i = 0; i < remain.Count; i++)
            {
                copy.Add(remain[i]);
            }
            Rnd.Shuffle(copy);

            List<int> result = new List<int>();
            // Indexed by champion index, so indices must be below 50. It marks champions chosen in
            // this rollout; remain already excludes earlier picks and bans.
            bool[] used = new bool[50];
            int allyIndex = 0;
            int enemyIndex = 0;
            
            while (true)
            {
                var (turn, count, isPick) = GetNowTurn(blue, red, ban);

                if (count == 0)
                {
                    break;
                }

                if (turn == myTeam)
                {
                    // Bans by myTeam walk the shuffled copy with allyIndex, skipping champions
                    // already used.
                    if (isPick == false) // Ban
                    {
                        while (used[copy[allyIndex]])
                        {
                            allyIndex++;
                        }

                        used[copy[allyIndex]] = true;

                        SearchAdd(copy[allyIndex], turn, isPick, blue, red, ban);
                        result.Add(copy[allyIndex]);
                    }
                    else
                    {
                        // Picks by myTeam are drawn uniformly from remain, redrawing until an
                        // unused champion comes up.
                        int myPick = remain.RandomSelect(Rnd);
                        while (used[myPick])
                        {
                            myPick = remain.RandomSelect(Rnd);
                        }

                        used[myPick] = true;

                        SearchAdd(myPick, turn, isPick, blue, red, ban);
                        result.Add(myPick);
                    }
                }
                else
                {
                    // Opponent picks share the allyIndex cursor with myTeam bans, while opponent
                    // bans use a separate enemyIndex cursor over the same shuffled order; the used
                    // flags make each cursor skip what the other took.
                    if (isPick)
                    {
                        while (used[copy[allyIndex]])
                        {
                            allyIndex++;
                        }

                        used[copy[allyIndex]] = true;

                        SearchAdd(copy[allyIndex], turn, isPick, blue, red, ban);
                        result.Add(copy[allyIndex]);
                    }
                    else
                    {
                        while (used[copy[enemyIndex]])
                        {
                            enemyIndex++;
                        }

                        used[copy[enemyIndex]] = true;

                        SearchAdd(copy[enemyIndex], turn, isPick, blue, red, ban);
                        result.Add(copy[enemyIndex]);
                    }
                }
            }
            return result;
        }

        (TeamType, int, bool) GetNowTurn(List<int> bluePick, List<int> redPick, List<int> banned)
        {
            // The tuple is (side to move, count, isPick). Example: Banned holding 2 global bans
            // and 1 normal ban, plus 1 pick, gives index 2.
            var turns = BanpickUtil.GetTurns(Rule);
            int nowIndex = bluePick.Count + redPick.Count + banned.Count - GlobalBanCount;

            return turns[nowIndex];
        }

        /// <summary>
        /// For Network, the score is the sum of each athlete's cached stat total for the champion
        /// at its position. For MultiNetwork, both lineups are built in team-colour order before
        /// OrderPredict, and both loops run my.Count times, so enemy needs at least that many
        /// entries. Other networks score 0.
        /// </summary>
        float ScoreSum(TeamType team, List<int> my, List<int> enemy)
        {
            if (Network is Network)
            {
                List<AthleteCache> athletes = team == TeamType.Blue ? Blue : Red;
                List<PickInfo> pickInfos = new List<PickInfo>();
                for (int i = 0; i < my.Count; i++)
                {
                    pickInfos.Add(new PickInfo(athletes[i], my[i]));
                }
                return pickInfos.Sum((p) => p.Cache.GetStatSum(p.ChampIndex));
            }
            else if (Network is MultiNetwork mNet)
            {
                List<int> blueChamps = team == TeamType.Blue ? my : enemy;
                List<int> redChamps = team == TeamType.Blue ? enemy : my;
                List<PickInfo> bluePicks = new List<PickInfo>();
                List<PickInfo> redPicks = new List<PickInfo>();
                for (int i = 0; i < my.Count; i++)
                {
                    bluePicks.Add(new PickInfo(Blue[i], blueChamps[i]));
                }
                for (int i = 0; i < my.Count; i++)
                {
                    redPicks.Add(new PickInfo(Red[i], redChamps[i]));
                }

                return mNet.OrderPredict(bluePicks, redPicks, BlueStrategy, RedStrategy);
            }
            return 0;
        }

        /// <summary>
        /// Scores a finished draft for team: GetBest first assigns each side's champions to its
        /// athletes, then the network scores the two lineups.
        /// </summary>
        float GetWeightDiff(TeamType team, List<int> myPick, List<int> enemyPick)
        {
            var bluePick = GetBest(TeamType.Blue, team == TeamType.Blue ? myPick : enemyPick, team == TeamType.Blue ? enemyPick : myPick);
            var redPick = GetBest(TeamType.Red, team == TeamType.Red ? myPick : enemyPick, team == TeamType.Red ? enemyPick : myPick);
            var blue = new List<PickInfo>();
            var red = new List<PickInfo>();
            for (int i = 0; i < bluePick.Count; i++)
            {
                blue.Add(new PickInfo(Blue[i], bluePick[i]));
            }
            for (int i = 0; i < redPick.Count; i++)
            {
                red.Add(new PickInfo(Red[i], redPick[i]));
            }

            List<PickInfo> my = team == TeamType.Blue ? blue : red;
            List<PickInfo> enemy = team == TeamType.Blue ? red : blue;
            if (Network is Network net)
            {
                return net.GetWeightSum(my, enemy);
            }
            else if (Network is IModel iNet)
            {
                var result = iNet.Predict(blue, red, BlueStrategy, RedStrategy);
                // The IModel result is taken as blue's value, so red's value is Mid minus it; with
                // Mid 10 and a prediction of 6, red gets 4.
                return team == TeamType.Blue ? result : Network.Mid - result;
            }
            return 0;
        }

        /// <summary>
        /// Builds permutations by backtracking in input order: [a, b] gives [a, b] then [b, a]. An
        /// empty list gives one empty ordering, and duplicate values give repeated orderings.
        /// </summary>
        List<List<int>> GetPermutations(List<int> arr)
        {
            List<List<int>> result = new List<List<int>>();
            List<bool> used = new List<bool>();
            List<int> picked = new List<int>();

            for (int i = 0; i < arr.Count; i++)
            {
                used.Add(false);
            }

            Permutate(used, arr, picked, result);

            return result;
        }

        /// <summary>
        /// used flags positions, not values. Each branch unmarks and pops after recursing so
        /// sibling branches see the same state, and a full-length picked list is copied because
        /// picked keeps changing.
        /// </summary>
        void Permutate(List<bool> used, List<int> arr, List<int> picked, List<List<int>> result)
        {
            if (picked.Count == arr.Count)
            {
                result.Add(new List<int>(picked));
                return;
            }

            for (int i = 0; i < arr.Count; i++)
            {
                if (!used[i])
                {
                    used[i] = true;
                    picked.Add(arr[i]);
                    Permutate(used, arr, picked, result);
                    used[i] = false;
                    picked.RemoveAt(picked.Count - 1);
                }
            }
        }
    }
}
