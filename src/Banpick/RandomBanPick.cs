/*
 * Baseline picker with no model. It tracks rosters, picks, bans and the remaining pool in the same
 * way as the network picker. Every ban or pick request is answered with a random remaining
 * champion drawn through the Rnd given at construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace Banpick
{
    public class RandomBanPick : IBanPick
    {
        private readonly List<ChampionInfo> Champions;
        private readonly List<ChampionInfo> Remains;

        private readonly List<Athlete> Blue = new List<Athlete>();
        private readonly List<Athlete> Red = new List<Athlete>();
        private readonly List<ChampionInfo> BluePick = new List<ChampionInfo>();
        private readonly List<ChampionInfo> RedPick = new List<ChampionInfo>();
        private readonly List<ChampionInfo> Banned = new List<ChampionInfo>();
        private readonly RandomWrapper Rnd;

        public RandomBanPick(GameConfig config, int patch, RandomWrapper rnd)
        {
            Champions = config.GetChampionsByPatch(patch);
            Remains = new List<ChampionInfo>(Champions);
            Rnd = rnd;
        }

        public void Add(Athlete athlete, TeamType team)
        {
            if (team == TeamType.Blue)
            {
                Blue.Add(athlete);
            }
            else
            {
                Red.Add(athlete);
            }
        }

        /// <summary>
        /// Random weights have no effect here.
        /// </summary>
        public void ApplyRandomWeight(RangeInfo range) { }

        public void Ban(ChampionInfo champ)
        {
            Banned.Add(champ);
            // Banned champions leave the pool, so they cannot be recommended later.
            Remains.Remove(champ);
        }

        public void GlobalBan(ChampionInfo champ)
        {
            Ban(champ);
        }

        public List<PickInfo> GetBest(TeamType team, bool rev)
        {
            var picked = team == TeamType.Blue ? BluePick : RedPick;
            var players = team == TeamType.Blue ? Blue : Red;
            // Pairs picks with athletes in the order each was added; Zip stops at the shorter
            // list, so 3 picks and 2 athletes give 2 entries.
            return picked.Zip(players, (c, a) => new PickInfo(a, c.Name)).ToList();
        }

        public void Pick(ChampionInfo champ, TeamType team, Athlete athlete)
        {
            if (team == TeamType.Blue)
            {
                BluePick.Add(champ);
            }
            else
            {
                RedPick.Add(champ);
            }

            // Picked champions also leave the pool, whichever side took them.
            Remains.Remove(champ);
        }

        public ChampionInfo RecommendBan(TeamType team, bool isMine, bool rev)
        {
            // team, isMine and rev do not affect the draw.
            return Remains.RandomSelect(Rnd);
        }

        public ChampionInfo RecommendPick(TeamType team, bool isMine, bool rev)
        {
            return Remains.RandomSelect(Rnd);
        }

        public void SetStrategy(Strategy blue, Strategy red) { }
    }
}
