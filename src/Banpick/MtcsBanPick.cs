/*
 * Recommends bans and picks by running random playouts over the remaining champions and keeping
 * their results in a tree of pooled Node objects. Ban, Pick and GlobalBan update the real draft
 * state, and Ban and Pick also move the tree root to the matching child so earlier playouts are
 * reused. Mtcs copies that state and runs K playouts through UpdateTree, which applies and undoes
 * moves with SearchAdd and SearchRemove and scores finished drafts with GetWeightDiff. It then
 * chooses the root child with the best mean. The turn order comes from BanpickUtil.GetTurns(Rule).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Banpick.ML;
using UnityEngine;

namespace Banpick
{
    /**
     * 몬테 카를로 기반 밴픽 알고리즘
     */
    public class MtcsBanPick : IBanPick
    {
        /// <summary>
        /// One tree position reached by choosing a champion index. Value sums the playout results
        /// from the view of the team moving here, and Total counts them, so Value / Total is the
        /// mean.
        /// </summary>
        private class Node
        {
            public float Value;

            // 스레드별 노드 풀
            [ThreadStatic]
            private static Queue<Node> _NodePool = new Queue<Node>();
            public Dictionary<int, Node> Child = new Dictionary<int, Node>();
            public int Total;

            /// <summary>
            /// A ThreadStatic initializer runs only on the first thread that uses the type, so
            /// other threads start with a null pool and the ??= creates one. When the pool is
            /// empty, a fresh node is queued and then dequeued at once.
            /// </summary>
            public static Node Get()
            {
                // 풀 없으면 생성
                _NodePool ??= new Queue<Node>();

                // 비어있으면 생성
                if (_NodePool.Count == 0)
                {
                    _NodePool.Enqueue(new Node());
                }

                return _NodePool.Dequeue();
            }

            /// <summary>
            /// Resets and recycles the node and, recursively, every descendant. A caller that wants
            /// to keep a subtree must detach it from Child first, as ChangeRoot does.
            /// </summary>
            public static void Put(Node node)
            {
                // 풀 없으면 생성
                _NodePool ??= new Queue<Node>();

                // 리셋
                node.Total = 0;
                node.Value = 0;
                foreach (var keyValue in node.Child)
                {
                    Put(keyValue.Value);
                }
                node.Child.Clear();
        
                // 넣기
                _NodePool.Enqueue(node);
            }

            /// <summary>
            /// Dictionary.Add throws if the index already has a child, so GetChild checks before
            /// calling this.
            /// </summary>
            public Node AddNode(int index)
            {
                var node = Get();
                Child.Add(index, node);
                return node;
            }

            // 없으면 추가하고 반환
            public Node GetChild(int index)
            {
                if (!Child.ContainsKey(index))
                    AddNode(index);

                return Child[index];
            }
        }

        private readonly List<AthleteCache> Blue = new();
        private readonly List<int> BluePick = new();
        private readonly List<int> Banned = new();
        private readonly List<int> Champions;
        private readonly PredictionModel Network;
        private readonly List<AthleteCache> Red = new();
        private readonly List<int> RedPick = new();
        /// <summary>
        /// Champion indexes still free in the real draft. It starts as the patch list and shrinks
        /// with every ban, global ban and pick.
        /// </summary>
        private readonly List<int> Remains;
        private readonly RandomWrapper Rnd;
        private readonly int K; // 시뮬레이션 횟수
        private readonly int Rule; // 규칙
        /// <summary>
        /// Subtracted from the turn index, so global bans take no slot in the turn table and never
        /// move the tree root.
        /// </summary>
        private int GlobalBanCount; // 공용 밴 개수

        private GameConfig Config;
        private Strategy BlueStrategy;
        private Strategy RedStrategy;

        private Node Tree; // MTCS 트리

        // 개인 순열
        private List<List<int>> Perm;
        private float WinHold; // 정배 기준값
        private bool IsInit;

        public MtcsBanPick(
            PredictionModel network, 
            GameConfig config,
            int patch,
            RandomWrapper rnd, 
            int rule,
            float winHold,
            int k = 0)
        {
            Network = network;
            Champions = config.GetChampionsByPatch(patch).Select(info => config.GetChampionIndex(info.Name)).ToList();
            Remains = new List<int>(Champions);
            Config = config;
                
            Tree = Node.Get();
            WinHold = winHold;
            K = k;
            // A k of 0 means the default of 1000 playouts per recommendation.
            if (K == 0) K = 1000;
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

        /// <summary>
        /// Moves the root into the subtree that already assumed this ban; GlobalBan below does not.
        /// </summary>
        public void Ban(ChampionInfo champ)
        {
            var idx = Config.GetChampionIndex(champ.Name);
            Banned.Add(idx);
            Remains.Remove(idx);
            ChangeRoot(idx);
        }

        public void GlobalBan(ChampionInfo champ)
        {
            var idx = Config.GetChampionIndex(champ.Name);
            Banned.Add(idx);
            Remains.Remove(idx);
            GlobalBanCount++;
        }

        public void Init()
        {
            // Mtcs calls Init before every search, so the guard keeps the network to one
            // initialization. Add and SetStrategy must therefore come before the first
            // recommendation.
            if (IsInit) return;
            IsInit = true;
                
            Network.Init(Blue.Select(c => Store.Global.Get<Athlete>(c.ID)).ToList(),
                Red.Select(c => Store.Global.Get<Athlete>(c.ID)).ToList(),
                BlueStrategy, RedStrategy,
                TeamType.Blue, TeamType.Red);
        }

        /// <summary>
        /// Pairs the team's athletes, in the order they were added, with the champions in the best
        /// ordering of that team's picks.
        /// </summary>
        public List<PickInfo> GetBest(TeamType team, bool rev = false)
        {
            var player = team == TeamType.Blue ? Blue : Red;
            var picked = team == TeamType.Blue ? BluePick : RedPick;
            var (p, _) = GetBest(team, new List<int>(picked), rev);
            var ret = new List<PickInfo>();
            for (var i = 0; i < p.Count; i++)
                ret.Add(new PickInfo(player[i], p[i]));
            return ret;
        }

        // 자신의 가능한 순열 중 시너지 최대인것으로 pick
        // bool rev : 못하는 애들보다 잘하는 애들이 많기에 약할 수록 높은 승률의 feedback을 넣어준다
        // 고로 역순으로 한다. 
        private (List<int>, float) GetBest(TeamType team, List<int> myPicked, bool rev)
        {
            // Perm holds orderings of positions, not champions. It is built once from the pick
            // count of the first call, reused by every later call, and then mapped onto myPicked.
            if (Perm == null)
            {
                var indexes = new List<int>();
                for (var i = 0; i < myPicked.Count; i++)
                    indexes.Add(i);
                Perm = GetPermutations(indexes);
            }

            var myPlayer = team == TeamType.Blue ? Blue : Red;
            var myPermed = Perm.Select(p => p.Select(pi => myPicked[pi]).ToList()).ToList();
            List<int> maxPerm = null;
            var max = 0f;
            foreach (var p in myPermed)
            {
                var value = Network.GetMeSynergySum(myPlayer, p);
                // Without rev, only a strictly higher sum replaces the kept one, so ties keep the
                // earlier ordering; with rev, the lowest sum wins. The first ordering is always
                // taken because maxPerm starts null.
                if (maxPerm != null && (rev ? value >= max : value <= max))
                    continue;
                    
                maxPerm = p;
                max = value;
            }

            return (maxPerm, max);
        }

        public void Pick(ChampionInfo champ, TeamType team, Athlete athlete)
        {
            var idx = Config.GetChampionIndex(champ.Name);
            if (team == TeamType.Blue)
                BluePick.Add(idx);
            else
                RedPick.Add(idx);
            Remains.Remove(idx);
            ChangeRoot(idx);
        }

        /// <summary>
        /// Bans and picks use the same search, and team and isPlayer are ignored because the side
        /// to move comes from the turn table.
        /// </summary>
        public ChampionInfo RecommendBan(TeamType team, bool isPlayer, bool rev = false)
        {
            return Mtcs(rev);
        }

        public ChampionInfo RecommendPick(TeamType team, bool isPlayer, bool rev = false)
        {
            return Mtcs(rev);
        }

        /// <summary>
        /// The kept child is removed from Child before the old root is pooled, since Put recycles
        /// every remaining descendant. With no matching child, the whole tree is recycled and the
        /// search starts again from an empty root.
        /// </summary>
        private void ChangeRoot(int index)
        {
            if (Tree.Child.ContainsKey(index))
            {
                var child = Tree.Child[index];
                Tree.Child.Remove(index);
                Node.Put(Tree);
                Tree = child;
            }
            else
            {
                Node.Put(Tree);
                Tree = Node.Get();
            }
        }

        private void SearchAdd(int c, TeamType turn, bool isPick, List<int> blue, List<int> red, List<int> ban, List<int> remain)
        {
            remain.Remove(c);
            if (!isPick)
                ban.Add(c);
            else if (turn == TeamType.Blue)
                blue.Add(c);
            else
                red.Add(c);
        }
        
        /// <summary>
        /// Pops the last entry of the list chosen by the same turn and isPick, so calls must pair
        /// with SearchAdd in reverse order. The champion returns to the end of remain.
        /// </summary>
        private void SearchRemove(TeamType turn, bool isPick, List<int> blue, List<int> red, List<int> ban, List<int> remain)
        {
            if (!isPick)
            {
                remain.Add(ban[ban.Count - 1]);
                ban.RemoveAt(ban.Count - 1);
            }
            else if (turn == TeamType.Blue)
            {
                remain.Add(blue[blue.Count - 1]);
                blue.RemoveAt(blue.Count - 1);
            }
            else
            {
                remain.Add(red[red.Count - 1]);
                red.RemoveAt(red.Count - 1);
            }
        }

        /// <summary>
        /// One playout: each step picks a uniformly random remaining champion, creates its node if
        /// needed and recurses until the turn has no seconds left.
        /// </summary>
        private (TeamType, float) UpdateTree(Node root, List<int> bluePick, List<int> redPick, List<int> banned,
            List<int> remain, bool rev)
        {
            var (turn, leftSec, isPick) = GetNowTurn(bluePick, redPick, banned);

            // The draft is finished, so it is scored for this turn's team, and that team is
            // returned so that parents can convert the score.
            if (leftSec == 0)
            {
                var w = GetWeightDiff(turn, turn == TeamType.Blue ? bluePick : redPick, 
                    turn == TeamType.Blue ? redPick : bluePick, rev); // 예상값 게산
                root.Total++;
                root.Value += w;
                return (turn, w);
            }

            var nextIdx = remain.RandomSelect(Rnd);
            var nextNode = root.GetChild(nextIdx);

            SearchAdd(nextIdx, turn, isPick, bluePick, redPick, banned, remain);
            var (leafTurn, v) = UpdateTree(nextNode, bluePick, redPick, banned, remain, rev);
            SearchRemove(turn, isPick, bluePick, redPick, banned, remain);
            // The value belongs to leafTurn, and when that team differs from the one moving here
            // it is flipped, for example 0.7 becomes 0.3.
            if (turn != leafTurn) v = 1 - v;

            // 업데이트
            root.Total++;
            root.Value += v;

            return (turn, v);
        }

        private ChampionInfo Mtcs(bool rev)
        {
            Init();
                
            // Copies let the playouts add and remove entries without touching the real draft
            // lists.
            var bluePick = new List<int>(BluePick);
            var redPick = new List<int>(RedPick);
            var banned = new List<int>(Banned);
            var remain = new List<int>(Remains);

            for (var i = 0; i < K; i++)
            {
                UpdateTree(Tree, bluePick, redPick, banned, remain, rev);
            }

            var (nowTurn, _, _) = GetNowTurn(bluePick, redPick, banned);
            // Root children store values for the team moving after this choice. When that is the
            // other team, each mean is flipped so it is compared for the current mover.
            var (nextTurn, _, _) = GetNextTurn(bluePick, redPick, banned);
            // 정배 중 검출
            var max = -1f;
            var maxPerm = -1;
            foreach (var child in Tree.Child)
            {
                // The first pass considers only champions whose win rate in the ChampionPatch at
                // index 0 reaches WinHold. For example, Value 6.4 over Total 10 gives a mean of
                // 0.64, or 0.36 after the flip.
                if (Store.Global.Get<ChampionPatch>(0).GetWinRate(child.Key) < WinHold)
                    continue;
                var mean = child.Value.Value / child.Value.Total;
                if (nowTurn != nextTurn)
                    mean = 1 - mean;
                if (maxPerm != -1 && (rev ? mean >= max : mean <= max))
                    continue;
                    
                max = mean;
                maxPerm = child.Key;
            }

            // 못찾으면 정배가 없는 것이므로 모두 포함해서 다시 한다.
            if (maxPerm == -1)
            {
                // No child passed the filter, so the same selection runs over every child.
                foreach (var child in Tree.Child)
                {
                    var mean = child.Value.Value / child.Value.Total;
                    if (nowTurn != nextTurn)
                        mean = 1 - mean;
                    if (maxPerm != -1 && (rev ? mean >= max : mean <= max))
                        continue;
                    
                    max = mean;
                    maxPerm = child.Key;
                }
            }
                
            return Config.GetChampion(maxPerm);
        }
        
        private (TeamType, int, bool) GetNowTurn(List<int> bluePick, List<int> redPick, List<int> banned)
        {
            var turns = BanpickUtil.GetTurns(Rule);
            // Example: 2 Blue picks, 1 Red pick and 5 bans, 2 of them global, give turn index 6.
            var nowIdx = bluePick.Count + redPick.Count + banned.Count - GlobalBanCount;
            return turns[nowIdx];
        }

        private (TeamType, int, bool) GetNextTurn(List<int> bluePick, List<int> redPick, List<int> banned)
        {
            var turns = BanpickUtil.GetTurns(Rule);
            var nowIdx = bluePick.Count + redPick.Count + banned.Count - GlobalBanCount;
            return turns[nowIdx + 1];
        }

        private float GetWeightDiff(TeamType team, List<int> myPick, List<int> enemyPick, bool rev)
        {
            // maxPerm and myW always describe Blue's picks, and rMaxPerm and enemyW Red's. The
            // counter sum and the sign of the difference then follow team, and the sigmoid result
            // serves as that team's win chance.
            var (maxPerm, myW) = GetBest(TeamType.Blue, team == TeamType.Blue ? myPick : enemyPick, rev);
            var (rMaxPerm, enemyW) = GetBest(TeamType.Red, team == TeamType.Red ? myPick : enemyPick, rev);
            var counterValue = team == TeamType.Blue
                    ? Network.GetCounterSum(Blue, maxPerm, Red, rMaxPerm)
                    : Network.GetCounterSum(Red, rMaxPerm, Blue, maxPerm);
            return PredictionModel.Sigmoid(team == TeamType.Blue ? myW - enemyW + counterValue : enemyW - myW + counterValue);
        }
        
        // 모든 순열 반환
        private List<List<int>> GetPermutations(List<int> arr)
        {
            var result = new List<List<int>>();
            var used = new List<bool>();
            var picked = new List<int>();
            for (var i = 0; i < arr.Count; i++)
            {
                used.Add(false);
            }

            // Backtracking yields every ordering of the positions, so three positions give six
            // lists, starting with [0,1,2], [0,2,1] and [1,0,2].
            Permutate(used, arr, picked, result);
            return result;
        }

        private void Permutate(List<bool> used, List<int> arr, List<int> picked, List<List<int>> result)
        {
            if (picked.Count == arr.Count)
            {
                result.Add(new List<int>(picked));
                return;
            }

            for (var i = 0; i < arr.Count; i++)
            {
                if (used[i]) continue;
                used[i] = true;
                picked.Add(arr[i]);
                Permutate(used, arr, picked, result);
                // Clearing the flag and popping the element restores the state for the next i.
                used[i] = false;
                picked.RemoveAt(picked.Count - 1);
            }
        }
    }
}
