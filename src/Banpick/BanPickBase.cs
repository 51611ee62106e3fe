/*
 * Contracts for the ban-pick stage. IBanPick registers athletes per team, records picks, bans and
 * global bans, and recommends picks and bans. IModel predicts a score from two teams' picks and
 * strategies, and fits on them. INewNetwork exposes a single Mid value.
 */
using System.Collections.Generic;

namespace Banpick {
    public interface IBanPick {
        void Add(Athlete athlete, TeamType team);
        void Pick(ChampionInfo champ, TeamType team, Athlete athlete);
        void Ban(ChampionInfo champ);
        void GlobalBan(ChampionInfo champ);
        void ApplyRandomWeight(RangeInfo range);
        void SetStrategy(Strategy blue, Strategy red);
        ChampionInfo RecommendPick(TeamType team, bool isMine, bool rev = false);
        ChampionInfo RecommendBan(TeamType team, bool isMine, bool rev = false);
        List<PickInfo> GetBest(TeamType team, bool rev = false);
    }

    public interface IModel {
        float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy);
        void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy);
        /// <summary>
        /// This overload takes one weight in place of the two team scores taken by the other Fit.
        /// </summary>
        void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight);
    }

    public interface INewNetwork {
        float Mid { get; }
    }
}
