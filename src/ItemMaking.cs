/*
 * Holds an item-crafting job: amounts put in for four tiers, remaining and total work, and a seed
 * that fixes the result. The time properties divide work by the player's facility speed, rounding
 * up. Make rolls a tier and level from the seed and picks a craftable item at that level.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class ItemMaking
{
    public int[] Used = new int[4];
    private MakingState state = MakingState.Locked;

    public int RemainWork;
    public int TotalWork;
    private int ResultSeed;
    public (int type, int index) Result;

    public int RemainTime
    {
        get
        {
            int facilityWork = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.EquipSpeed;

            // Ceiling division: 10 work at speed 3 gives (10+2)/3 = 4.
            return (RemainWork + facilityWork - 1) / facilityWork;
        }
    }
    public MakingState State
    {
        get => state;
        set {
            state = value;
            // Every state change rerolls the seed, so Make's result is repeatable only until the
            // next change.
            ResultSeed = UnityEngine.Random.Range(0, 1000000000);
        }
    }
    public int ExpectTime
    {
        get
        {
            int total = 0;
            foreach (var used in Used)
                total += used;

            int facilityWork = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Facility.EquipSpeed;

            return (total + facilityWork - 1) / facilityWork;
        }
    }

    public ItemConfig Make(Config config)
    {
        RandomWrapper random = new RandomWrapper(ResultSeed);

        float[,] low = new float[4, 5];

        for (var rare = 3; rare >= 0; rare--)
        {
            // Tier r's band ends at (r+1)*0.25; larger Used values push the level thresholds up.
            low[rare, 1] = rare * 0.25f + 0.0875f + Used[rare] * 0.003f;
            low[rare, 2] = low[rare, 1] + 0.0125f + Used[rare] * 0.0015f;
            low[rare, 3] = low[rare, 2] + Used[rare] * 0.001f;
            low[rare, 4] = low[rare, 3] + Used[rare] * 0.0004f;

            low[rare, 0] = (rare + 1) * 0.25f;
        }

        float chance = random.Range(0, 1f);

        // LinearSearch for easy of looking code
        int rarity = 0;
        int rlevel = 0;
        var dest = 2f;
        // Picks the smallest threshold at or above chance, keeping the first on ties. With Used
        // all zero, chance 0.05 gives tier 0 level 1, 0.09 gives level 2, and 0.2 gives level 0.
        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 5; j++)
                if (chance <= low[i, j] && dest > low[i, j])
                {
                    rarity = i;
                    rlevel = j;
                    dest = low[i, j];
                }

        return config.Items[rarity]
            .Where(i => i.Level == rlevel && i.FromMaking == true)
            .ToList()
            .RandomSelect(random);
    }
}
