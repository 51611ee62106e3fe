/*
 * Predicts a blue-versus-red draft outcome from an ensemble of five model families with ten
 * members each, and trains them on random subsets. Each Fit trains a shuffled share of every
 * family, then Merge rebuilds one cache model per family from its members. Predict and
 * OrderPredict read only these caches, so new training shows up only after the Merge that ends
 * each Fit. The scored Fit also counts its calls and, every 500 calls, replaces half of each
 * family with fresh models. LineModel is a separate two-coefficient linear value that updates by
 * returning a changed copy.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Banpick
{
    /// <summary>
    /// Linear estimate A * stat + B. Update and Merge build a new value and leave the receiver
    /// unchanged, so callers must keep the returned struct.
    /// </summary>
    [System.Serializable]
    public struct LineModel
    {
        private float A;
        private float B;

        /// <summary>
        /// Splits delta so that Get at the same stat rises by exactly delta while A stays
        /// non-negative: 10% goes to the slope, scaled by 1/stat, and 90% goes to the intercept.
        /// From zero, Update(2, 1) gives A = 0.05 and B = 0.9, and Get(2) = 0.1 + 0.9 = 1. With a
        /// zero stat the slope term would divide by zero, so all of delta goes to B instead.
        /// </summary>
        public LineModel Update(float stat, float delta)
        {
            var next = new LineModel { A = this.A, B = this.B };
            if (stat == 0)
            {
                next.B += delta;
            }
            else
            {
                next.A += delta * 0.1f / stat;
                next.B += delta * 0.9f;
            }
            return next;
        }

        /// <summary>
        /// Sums both coefficients, so merging a zero-valued LineModel changes nothing.
        /// </summary>
        public LineModel Merge(LineModel other)
        {
            return new LineModel { A = this.A + other.A, B = this.B + other.B };
        }

        /// <summary>
        /// A negative slope counts as zero here, so after updates with negative delta have pushed A
        /// below zero, only the intercept remains.
        /// </summary>
        public float Get(float stat)
        {
            return Mathf.Max(0, this.A) * stat + this.B;
        }
    }

    [System.Serializable]
    public class MultiNetwork : INewNetwork, IModel
    {
        /// <summary>
        /// Per-family aggregates rebuilt by Merge. The predict methods read these fields, not the
        /// member lists.
        /// </summary>
        private StatTierModel StatCache;

        private PairModel PairCache;

        private CounterModel CounterCache;

        private StrategyTierModel StrategyCache;

        private PropertyModel PropCache;

        public float Mid => 0f;

        /// <summary>
        /// Each family list holds ten members from the constructor. DropoutReset replaces members
        /// in place, so the count stays ten.
        /// </summary>
        private List<StatTierModel> StatTiers = new List<StatTierModel>();

        private List<PairModel> Pairs = new List<PairModel>();

        private List<CounterModel> Counters = new List<CounterModel>();

        private List<StrategyTierModel> StrategyTiers = new List<StrategyTierModel>();

        private List<PropertyModel> Props = new List<PropertyModel>();

        /// <summary>
        /// Scored Fit calls since the last partial reset. Reaching 500 triggers DropoutReset and
        /// sets it back to zero.
        /// </summary>
        private int Count;

        /// <summary>
        /// Fills each family with ten new members, then calls Merge so the caches exist before the
        /// first Predict.
        /// </summary>
        public MultiNetwork()
        {
            for (int i = 0; i < 10; i++)
            {
                this.StatTiers.Add(new StatTierModel());
            }
            for (int i = 0; i < 10; i++)
            {
                this.Pairs.Add(new PairModel());
            }
            for (int i = 0; i < 10; i++)
            {
                this.Counters.Add(new CounterModel());
            }
            for (int i = 0; i < 10; i++)
            {
                this.StrategyTiers.Add(new StrategyTierModel());
            }
            for (int i = 0; i < 10; i++)
            {
                this.Props.Add(new PropertyModel());
            }
            this.Merge();
        }

        /// <summary>
        /// Starts every cache from a new instance and merges each list member into it. Running it
        /// again rebuilds the caches from scratch instead of adding to old totals. It must run
        /// after any change to the lists, or predictions go stale.
        /// </summary>
        private void Merge()
        {
            this.StatCache = new StatTierModel();
            foreach (var stat in this.StatTiers)
            {
                this.StatCache.Merge(stat);
            }
            this.PairCache = new PairModel();
            foreach (var pair in this.Pairs)
            {
                this.PairCache.Merge(pair);
            }
            this.CounterCache = new CounterModel();
            foreach (var counter in this.Counters)
            {
                this.CounterCache.Merge(counter);
            }
            this.StrategyCache = new StrategyTierModel();
            foreach (var strategy in this.StrategyTiers)
            {
                this.StrategyCache.Merge(strategy);
            }
            this.PropCache = new PropertyModel();
            foreach (var prop in this.Props)
            {
                this.PropCache.Merge(prop);
            }
        }

        /// <summary>
        /// Family weights 0.15, 0.3, 0.45, 0.05 and 0.05 add up to 1, with the counter family
        /// weighted most.
        /// </summary>
        public float Predict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy)
        {
            return
                this.Predict(this.StatCache, 0.15f, blue, red, blueStrategy, redStrategy) +
                this.Predict(this.PairCache, 0.3f, blue, red, blueStrategy, redStrategy) +
                this.Predict(this.CounterCache, 0.45f, blue, red, blueStrategy, redStrategy) +
                this.Predict(this.PropCache, 0.05f, blue, red, blueStrategy, redStrategy) +
                this.Predict(this.StrategyCache, 0.05f, blue, red, blueStrategy, redStrategy);
        }

        /// <summary>
        /// Uses the stat-tier cache at full weight plus the property and strategy caches at 0.05
        /// each. The pair and counter families are left out.
        /// </summary>
        public float OrderPredict(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy)
        {
            return
                this.Predict(this.StatCache, 1f, blue, red, blueStrategy, redStrategy) +
                this.Predict(this.PropCache, 0.05f, blue, red, blueStrategy, redStrategy) +
                this.Predict(this.StrategyCache, 0.05f, blue, red, blueStrategy, redStrategy);
        }

        private float Predict(IModel model, float weight, List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy)
        {
            return model.Predict(blue, red, blueStrategy, redStrategy) * weight;
        }

        /// <summary>
        /// Shuffles the list in place, then fits the members at indices below Count * dropout. With
        /// 0.6, about 60% of the shuffled members learn from this game and the rest skip it.
        /// </summary>
        private void DropoutFit<T>(List<T> models, float dropout, List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy) where T : IModel
        {
            new UnityRandom().Shuffle(models);
            for (int i = 0; i < models.Count * dropout; i++)
            {
                models[i].Fit(blue, red, blueScore, redScore, blueStrategy, redStrategy);
            }
        }

        /// <summary>
        /// Same dropout selection as the scored overload, but passes a sample weight instead of set
        /// scores.
        /// </summary>
        private void DropoutFit<T>(List<T> models, float dropout, List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float weight) where T : IModel
        {
            new UnityRandom().Shuffle(models);
            for (int i = 0; i < models.Count * dropout; i++)
            {
                models[i].Fit(blue, red, blueStrategy, redStrategy, weight);
            }
        }

        /// <summary>
        /// After shuffling, replaces the members at indices below Count * dropout with new
        /// instances, which discards what they had learned. At 0.5 over ten members, that is five.
        /// </summary>
        private void DropoutReset<T>(List<T> models, float dropout) where T : IModel, new()
        {
            new UnityRandom().Shuffle(models);
            for (int i = 0; i < models.Count * dropout; i++)
            {
                models[i] = new T();
            }
        }

        /// <summary>
        /// Weighted training path. It does not advance Count, so it never triggers the periodic
        /// reset.
        /// </summary>
        public void Fit(List<PickInfo> blue, List<PickInfo> red, Strategy blueStrategy, Strategy redStrategy, float w)
        {
            this.DropoutFit(this.StatTiers, 0.6f, blue, red, blueStrategy, redStrategy, w);
            this.DropoutFit(this.Pairs, 0.6f, blue, red, blueStrategy, redStrategy, w);
            this.DropoutFit(this.Counters, 0.6f, blue, red, blueStrategy, redStrategy, w);
            this.DropoutFit(this.StrategyTiers, 0.6f, blue, red, blueStrategy, redStrategy, w);
            this.DropoutFit(this.Props, 0.6f, blue, red, blueStrategy, redStrategy, w);

            this.Merge();
        }


        /// <summary>
        /// Scored training path. Each call counts toward the 500-call partial reset.
        /// </summary>
        public void Fit(List<PickInfo> blue, List<PickInfo> red, int blueScore, int redScore, Strategy blueStrategy, Strategy redStrategy)
        {
            this.DropoutFit(this.StatTiers, 0.6f, blue, red, blueScore, redScore, blueStrategy, redStrategy);
            this.DropoutFit(this.Pairs, 0.6f, blue, red, blueScore, redScore, blueStrategy, redStrategy);
            this.DropoutFit(this.Counters, 0.6f, blue, red, blueScore, redScore, blueStrategy, redStrategy);
            this.DropoutFit(this.StrategyTiers, 0.6f, blue, red, blueScore, redScore, blueStrategy, redStrategy);
            this.DropoutFit(this.Props, 0.6f, blue, red, blueScore, redScore, blueStrategy, redStrategy);
            ++this.Count;

            // The reset runs before Merge, so the rebuilt caches already exclude the discarded
            // members.
            if (this.Count >= 500)
            {
                this.DropoutReset(this.StatTiers, 0.5f);
                this.DropoutReset(this.Pairs, 0.5f);
                this.DropoutReset(this.Counters, 0.5f);
                this.DropoutReset(this.StrategyTiers, 0.5f);
                this.DropoutReset(this.Props, 0.5f);
                this.Count = 0;
            }

            this.Merge();
        }
    }
}
