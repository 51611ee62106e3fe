/*
 * Keeps, for each champion index in the game config, the patch number at which that champion
 * becomes available, and fills that list according to the chosen champion patch mode.
 * InitPatchOrder only fills entries for champions that have none yet (index at or past the list's
 * end, or 0 in the evenly random mode), so running it again after the champion list grows keeps
 * earlier assignments. For multiplayer, SetInMulti must run first: it marks used champions 1 and
 * the rest 9999, and InitPatchOrderMulti then replaces each 9999 with a patch from 2 upward.
 * GetNowPatched and GetChampionsByPatch read the list back by exact patch or by everything up to a
 * patch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 챔피언 패치 순서
/// </summary>
[System.Serializable]
public class PatchOrderData : Savable
{
    /// <summary>
    /// Indexed like config.Champions; each value is a patch number, with 0 meaning not yet assigned
    /// in the evenly random mode and 9999 marking an unused champion between SetInMulti and
    /// InitPatchOrderMulti.
    /// </summary>
    private readonly List<int> PatchNumber = new List<int>();

    /// <summary>
    /// Starts true, so HandlePatch1_2 does nothing unless this field holds false when
    /// InitPatchOrder runs; once the remap runs the flag is set back to true, so it happens at most
    /// once.
    /// </summary>
    private bool IsHandlePatch1_2 = true;

    private void HandlePatch1_2(int patch)
    {
        if (IsHandlePatch1_2)
        {
            return;
        }

        IsHandlePatch1_2 = true;
        for (var i = 0; i < PatchNumber.Count; i++)
        {
            if (PatchNumber[i] > patch)
            {
                // Squeezes every later patch toward the given one so that two old patches share
                // one new number; with patch 3, old values 4 and 5 both become 4, and 6 and 7 both
                // become 5.
                PatchNumber[i] = patch + (PatchNumber[i] - patch + 1) / 2;
            }
        }
    }

    public void InitPatchOrder(TodayData data, GamePlusData plus, GameConfig config)
    {
        HandlePatch1_2(data.Patch);
        // No GamePlusData means Classic.
        var patch = (ChampionPatchType)(plus?.Champion ?? ChampionPatchType.Classic);

        if (patch == ChampionPatchType.Classic)
        {
            // The cap is at least 4, the current patch and the highest stored patch; new or late
            // shuffled champions are scheduled after it.
            var maxPatch = Mathf.Max(data.Patch, 4, PatchNumber.Count == 0 ? 1 : PatchNumber.Max());
            var champs = config.Champions;
            var count = 1;
            var newCgamps = new List<int>();
            for (var i = PatchNumber.Count; i < champs.Count; i++)
            {
                if (champs[i].Attribute.NewPatched || (champs[i].Attribute.Shuffled && champs[i].Attribute.Level > maxPatch))
                {
                    // count starts at 1 and is raised before use, so the values run maxPatch+1,
                    // maxPatch+1, maxPatch+2, maxPatch+2 and so on, two champions per patch.
                    count++;
                    newCgamps.Add(maxPatch + count / 2);
                }
            }

            // Both loops test the same condition, so the second pops exactly as many values as the
            // first made; shuffling first gives each qualifying champion a random slot.
            RandomInterfaceExt.Shuffle(new UnityRandom(), newCgamps);
            for (var i = PatchNumber.Count; i < champs.Count; i++)
            {
                // 새로 패치되는 챔프들이거나, 셔플되어 있어서 현재 패치보다 큰 챔프들
                if (champs[i].Attribute.NewPatched || (champs[i].Attribute.Shuffled && champs[i].Attribute.Level > maxPatch))
                {
                    PatchNumber.Add(newCgamps[newCgamps.Count - 1]);
                    newCgamps.RemoveAt(newCgamps.Count - 1);
                }
                else
                {
                    // Every other champion takes the level from its config as its patch.
                    PatchNumber.Add(champs[i].Attribute.Level);
                }
            }
        }
        else if(patch == ChampionPatchType.Total)
        {
            var champs = config.Champions;

            for (var i = PatchNumber.Count; i < champs.Count; i++)
            {
                // Total mode makes every champion available from patch 1.
                PatchNumber.Add(1);
            }
        }
        else if (patch == ChampionPatchType.Random)
        {
            var champs = config.Champions;
            // 처음 데이터 생성시
            if (PatchNumber.Count == 0)
            {
                // First fill: nine champions at patch 1, two each at patches 2, 3 and 4, then two
                // per patch from 5 on until there is a value per champion; with fewer than 15
                // champions only as many shuffled values are taken as there are champions.
                List<int> next = new List<int>();
                for (var i = 0; i < 9; i++)
                {
                    next.Add(1);
                }
                for (var i = 0; i < 2; i++)
                {
                    next.Add(2); next.Add(3); next.Add(4);
                }

                var offset = 5;
                var count = 0;
                while (next.Count < champs.Count)
                {
                    next.Add(offset);
                    count++;

                    if (count == 2)
                    {
                        offset++;
                        count = 0;
                    }
                }

                RandomInterfaceExt.Shuffle(new UnityRandom(), next);

                for (var i = 0; i < champs.Count; i++)
                {
                    PatchNumber.Add(next[next.Count-1]);
                    next.RemoveAt(next.Count-1);
                }
            }
            else
            {
                // Champions added later get patches after the larger of the current patch and the
                // highest stored one, two per patch, in shuffled order; with max 10 the values are
                // 11, 11, 12, 12 and so on.
                var max = Mathf.Max(data.Patch, PatchNumber.Max());
                var count = 1;
                var newChamps= new List<int>();
                for (var i = PatchNumber.Count; i < champs.Count; i++)
                {
                    count++;
                    newChamps.Add(max + count / 2);
                }

                RandomInterfaceExt.Shuffle(new UnityRandom(), newChamps);
                for (var i = PatchNumber.Count; i < champs.Count; i++)
                {
                    PatchNumber.Add(newChamps[newChamps.Count-1]);
                    newChamps.RemoveAt(newChamps.Count - 1);
                }
            }
        }
        else if(patch == ChampionPatchType.RandomEvenly)
        {
            var champs = config.Champions;

            // One shuffled bucket per champion category, using slots 1 to 5; slot 0 is never
            // created.
            var setting = new List<ChampionInfo>[6];
            for (var i = 1; i < 6; i++)
            {
                setting[i] = new List<ChampionInfo>();
            }

            // 처음 데이터 생성시
            var total = 0;
            foreach (var champ in champs)
            {
                var index = config.GetChampionIndex(champ.Name);
                // Only champions with no entry yet or an entry of 0 are collected, and total
                // counts them.
                if (index >= PatchNumber.Count ||PatchNumber[index] == 0)
                {
                    setting[(int)champ.Category].Add(champ);
                    total++;
                }
            }

            for (var i = 1; i < 6; i++)
            {
                RandomInterfaceExt.Shuffle(new UnityRandom(), setting[i]);
            }

            // Read before the padding below, which makes the count equal the champion count.
            bool is_first = PatchNumber.Count == 0;
            while (PatchNumber.Count < champs.Count)
            {
                // Padding with 0 lets the assignment below write to any champion index directly.
                PatchNumber.Add(0);
            }

            var datas = new List<ChampionInfo>();
            // Each round takes one champion from every non-empty category in a freshly shuffled
            // category order, so consecutive picks within a round always come from different
            // categories.
            while (datas.Count < total)
            {
                var next = new List<int> { 1, 2, 3, 4, 5 };
                RandomInterfaceExt.Shuffle(new UnityRandom(), next);

                foreach (var i in next)
                {
                    if (setting[i].Count != 0)
                    {
                        datas.Add(setting[i][setting[i].Count - 1]);
                        setting[i].RemoveAt(setting[i].Count - 1);
                    }
                }
            }

            List<int> patches = new List<int>();

            // The first fill uses the same opening as the Random mode: nine at 1, two each at 2, 3
            // and 4, then two per patch.
            if (is_first)
            {
                for (var i = 0; i < 9; i++)
                {
                    patches.Add(1);
                }
                patches.Add(2); patches.Add(2); patches.Add(3); patches.Add(3); patches.Add(4); patches.Add(4);

                var offset = 5;
                var count = 0;
                while (patches.Count < total)
                {
                    patches.Add(offset);
                    count++;

                    if (count == 2)
                    {
                        offset++;
                        count = 0;
                    }
                }

                for (var i = 0; i < datas.Count; i++)
                {
                    PatchNumber[config.GetChampionIndex(datas[i].Name)] = patches[i];
                }
            }
            else
            {
                // Later fills start one past the larger of the current patch and the highest
                // stored value, two champions per patch.
                var offset = Mathf.Max(data.Patch, PatchNumber.Max()) + 1;
                var count = 0;
                while (patches.Count < total)
                {
                    patches.Add(offset);
                    count++;

                    if (count == 2)
                    {
                        offset++;
                        count = 0;
                    }
                }

                for (var i = 0; i < datas.Count; i++)
                {
                    PatchNumber[config.GetChampionIndex(datas[i].Name)] = patches[i];
                }
            }
        }
        else
        {
            // Any value outside the four handled modes is rejected.
            throw new InvalidProgramException("invalid champion patch type");
        }
    }

    /// <summary>
    /// Marks each champion used in the multiplayer data as available from patch 1 and all others
    /// with 9999, padding the list first so every configured champion has an entry;
    /// InitPatchOrderMulti relies on these markers.
    /// </summary>
    public void SetInMulti(UsingChampData data)
    {
        var champs = Store.Global.Config.Game.Champions;
        while (PatchNumber.Count < champs.Count)
        {
            PatchNumber.Add(0);
        }

        for (var i = 0; i < PatchNumber.Count; i++)
        {
            if (data.IsUsed(i))
            {
                PatchNumber[i] = 1;
            }
            else
            {
                PatchNumber[i] = 9999;
            }
        }
    }

    public void InitPatchOrderMulti(ChampionPatchType patch)
    {
        var champs = Store.Global.Config.Game.Champions;
        List<int> indecies = new List<int>();
        for (var i = 0; i < champs.Count; i++)
        {
            // Only champions marked 9999 by SetInMulti are scheduled.
            if (PatchNumber[i] == 9999)
            {
                indecies.Add(i);
            }
        }

        if (patch == ChampionPatchType.Random)
        {
            RandomInterfaceExt.Shuffle(new UnityRandom(), indecies);
            for (var i = 0; i < indecies.Count; i++)
            {
                // Patches are handed out in pairs starting at 2: shuffled positions 0 and 1 get 2,
                // positions 2 and 3 get 3.
                PatchNumber[indecies[i]] = i / 2 + 2;
            }
        }
        else
        {
            List<int>[] lists = new List<int>[6];
            int[] counts = new int[6];
            for (var i = 1; i < 6; i++)
            {
                lists[i] = new List<int>();
            }

            foreach (var index in indecies)
            {
                lists[(int)champs[index].Category].Add(index);
            }

            // counts starts with the champions already available in each category, so the
            // balancing takes them into account.
            for (var i = 0; i < champs.Count; i++)
            {
                if (PatchNumber[i] != 9999)
                {
                    counts[(int)champs[i].Category]++;
                }
            }

            var next = 0;
            for (var i = 0; i < indecies.Count; i++)
            {
                var min = -1;
                // Picks the non-empty category with the fewest champions so far, keeping the
                // lowest category number on ties; with counts 3 and 1 for categories 1 and 2,
                // category 2 is picked until it catches up.
                for (var j = 1; j < 6; j++)
                {
                    if (lists[j].Count != 0)
                    {
                        if (min == -1 || counts[min] > counts[j])
                        {
                            min = j;
                        }
                    }

                }
                var selected = lists[min].RandomSelect(new UnityRandom());
                // Pairs patches in pick order as in the Random branch: 2, 2, 3, 3 and so on.
                PatchNumber[selected] = next / 2 + 2;
                next++;
                counts[min]++;
                lists[min].Remove(selected);
            }
        }
    }

    /// <summary>
    /// Returns the indices of champions whose patch is exactly the given one, in index order.
    /// </summary>
    public List<int> GetNowPatched(int patch)
    {
        List<int> indecies = new List<int>();
        for (var i = 0; i < PatchNumber.Count; i++)
        {
            if (PatchNumber[i] == patch)
            {
                indecies.Add(i);
            }
        }
        return indecies;
    }

    public List<ChampionInfo> GetChampionsByPatch(int patch)
    {
        var champs = Store.Global.Config.Game.Champions;
        var indices = new List<int>();
        for (var i = 0; i < PatchNumber.Count; i++)
        {
            if(PatchNumber[i] <= patch)
            {
                indices.Add(i);
            }
        }

        // Includes every champion available by the given patch; OrderBy is stable, so champions
        // sharing a patch stay in config index order.
        return indices.OrderBy(i => PatchNumber[i]).Select(i => champs[i]).ToList();
    }
}
