/*
 * Keeps per-champion win and loss counters since the last balance patch, plus a list of every
 * applied stat patch, and sums a champion's patches into one net change. ApplyMatchResult fills
 * the counters after each game. Patch sorts the current roster by win rate, picks some of the
 * weakest and strongest champions, and builds one change for each through Change; it then clears
 * the counters. Patch does not store its results. Only ApplyPatch adds to the list and broadcasts,
 * so GetPatch sees a change only after it passes through ApplyPatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PatchData
{
    /// <summary>
    /// Each field is a delta on a champion's base stat. For AttackSpeed and SkillCool, Change
    /// bounds the value by action delays, so a negative value is an improvement.
    /// </summary>
    public string Name;
    public int Attack;
    public int Magic;
    public int Defence;
    public int MaxHp;
    public int AttackSpeed;
    public int SkillCool;
    public int MoveSpeed;

    public PatchData(string name)
        => Name = name;

    /// <summary>
    /// Sums the two objects field by field into a new object that keeps this object's Name; neither
    /// input is modified.
    /// </summary>
    public PatchData Merge(PatchData other)
    {
        return new PatchData(Name)
        {
            Attack = Attack + other.Attack,
            Magic = Magic + other.Magic,
            Defence = Defence + other.Defence,
            MaxHp = MaxHp + other.MaxHp,
            AttackSpeed = AttackSpeed + other.AttackSpeed,
            SkillCool = SkillCool + other.SkillCool,
            MoveSpeed = MoveSpeed + other.MoveSpeed,
        };
    }

    /// <summary>
    /// The patch counts as a buff when any of these four stats rises or either delay falls;
    /// MoveSpeed is not part of the test.
    /// </summary>
    public bool IsBuff => Attack > 0 || Magic > 0 || Defence > 0 || MaxHp > 0
        || AttackSpeed < 0 || SkillCool < 0;
}

[Serializable]
public class ChampionPatch : Savable
{
    readonly List<PatchData> Patches = new List<PatchData>();

    /// <summary>
    /// Indexed by the value from GetChampionIndex, so every champion index must be below 50.
    /// </summary>
    int[] WinCnts = new int[50];
    int[] LoseCnts = new int[50];

    public void ApplyMatchResult(Game game, bool practice)
    {
        // A null counter array is recreated empty before any counting.
        if (WinCnts == null)
            WinCnts = new int[50];

        if (LoseCnts == null)
            LoseCnts = new int[50];

        var blue = game.FindChampions(c => c.Team == TeamType.Blue).Select(c => c.ID).ToList();
        var blueBan = game.BlueBan;

        var red = game.FindChampions(c => c.Team == TeamType.Red).Select(c => c.ID).ToList();
        var redBan = game.RedBan;

        foreach (var name in blue)
        {
            int idx = Store.Global.Config.Game.GetChampionIndex(name);
            // Blue is credited with a win only when its score is strictly higher; on equal scores
            // blue takes a loss and red takes a win.
            if (game.BlueScore > game.RedScore)
                WinCnts[idx]++;
            else
                LoseCnts[idx]++;
        }

        foreach (var name in red)
        {
            int idx = Store.Global.Config.Game.GetChampionIndex(name);
            if (game.BlueScore > game.RedScore)
                LoseCnts[idx]++;
            else
                WinCnts[idx]++;
        }
    }

    /// <summary>
    /// Games played with the champion since the last patch.
    /// </summary>
    public int GetUseCount(int idx)
        => WinCnts != null ? WinCnts[idx] + LoseCnts[idx] : 0;

    public int GetBanCount(int idx)
        => 0;

    public PatchData GetPatch(string name)
    {
        // Merges every stored patch for the name in insertion order. With no patches it returns a
        // zeroed PatchData, so callers always get an object.
        var ps = Patches.FindAll(p => p.Name == name);
        if (ps.Count == 0)
            return new PatchData(name);

        return ps.Aggregate((l, r) => l.Merge(r));
    }

    public PatchData GetPatchBefore(string name)
    {
        // Net change excluding the most recent patch. Two patches of +3 and −2 attack give +3; one
        // or no patch gives zero.
        var ps = Patches.FindAll(p => p.Name == name).ToList();
        if (ps.Count <= 1)
            return new PatchData(name);

        // We dont care about last one
        ps.RemoveAt(ps.Count - 1);

        return ps.Aggregate((l, r) => l.Merge(r));
    }

    /// <summary>
    /// Appends to the history and pushes only this single patch to clients, not the merged total.
    /// </summary>
    public void ApplyPatch(PatchData patch)
    {
        Patches.Add(patch);
        NetworkHandler.Instance.BroadcastToClient(new SyncPatchDataPacket() { Data = patch });
    }

    public float GetWinRate(string name)
    {
        int idx = Store.Global.Config.Game.GetChampionIndex(name);

        return GetWinRate(idx);
    }

    public float GetWinRate(int idx)
    {
        int win = WinCnts != null ? WinCnts[idx] : 0;
        int lose = LoseCnts != null ? LoseCnts[idx] : 0;

        // Max(1, …) avoids dividing by zero, so a champion with no games has a win rate of 0.
        // Three wins and one loss give 0.75.
        return (float)win / Mathf.Max(1, win + lose);
    }

    public List<PatchData> Patch(GameConfig config)
    {
        // Sorted ascending by win rate, so the front of the list holds the weakest champions and
        // the back the strongest.
        var standard = config.GetChampionsByPatch(Store.Global.Get<TodayData>(0).Patch).OrderBy(c => GetWinRate(c.Name)).ToList();

        // Integer Random.Range excludes its max. With 30 champions, lowMin = 1+26/10 = 3 and
        // lowMax = 1+30/6 = 6, so low and high each fall in 3–5.
        int lowMin = 1 + (standard.Count - 4) / 10;
        int lowMax = 1 + standard.Count / 6;

        int low = UnityEngine.Random.Range(lowMin, lowMax);
        int high = UnityEngine.Random.Range(lowMin, lowMax);

        // Each side is raised to cover every champion at or below 45%, or at or above 55%, but
        // never drops below its random count.
        int low1 = Mathf.Max(standard.Count(c => GetWinRate(c.Name) <= 0.45f), low);
        int high1 = Mathf.Max(standard.Count(c => GetWinRate(c.Name) >= 0.55f), high);

        // Scales large totals down to exactly 6 while keeping the proportion, with 2–4 on the low
        // side. For example, low1=5 and high1=3 give round(3.75) = 4 low and 2 high.
        if (low1 + high1 >= 6)
        {
            low1 = Mathf.Clamp(Mathf.RoundToInt(6f * low1 / (low1 + high1)), 2, 4);
            high1 = 6 - low1;
        }

        // Without GamePlusData the enum's default value is used.
        var intensity = Store.Global.Get<GamePlusData>(0)?.Intensity ?? default(PatchIntensity);
        // Custom Random
        if (intensity == PatchIntensity.Normal)
        {
            // Normal discards the counts above: the total is 6–8 and low is 2 to mild−2. With
            // mild=7, low is 2–5 and high is 5–2.
            var mild = UnityEngine.Random.Range(6, 9);
            low1 = UnityEngine.Random.Range(2, mild - 1);
            high1 = mild - low1;
        }

        if (intensity == PatchIntensity.Strong)
        {
            // Strong gives a total of 8–10, capped by roster size, with at least 3 on each side.
            var hard = UnityEngine.Random.Range(8, Mathf.Min(standard.Count + 1, 11));
            low1 = UnityEngine.Random.Range(3, hard - 2);
            high1 = hard - low1;
        }

        // The first low1 and the last high1 champions each get one change; their win rate decides
        // its direction inside Change.
        var changed = standard.Take(low1).Select(c => Change(config, c.Name, GetWinRate(c.Name))).ToList();
        var changed2 = standard.Skip(standard.Count - high1).Select(c => Change(config, c.Name, GetWinRate(c.Name))).ToList();

        changed.AddRange(changed2);

        // Counters restart so the next patch judges only games played after this one.
        WinCnts = new int[50];
        LoseCnts = new int[50];

        return changed;
    }

    private PatchData Change(GameConfig config, string name, float point)
    {
        // The magnitude factor lies in 0.5–1 and is negated above 50% to nerf. A win rate of
        // exactly 0.5 is treated as a buff.
        float up = UnityEngine.Random.Range(0.5f, 1f);

        if (point > 0.5f)
            up = -up;

        // patch is the champion's cumulative change so far; each floor below is measured against
        // base plus that change.
        var champ = config.GetEntity<ChampionInfo>(name);
        var patch = GetPatch(name);

        var patched = new PatchData(name);

        var intensity = Store.Global.Get<GamePlusData>(0)?.Intensity ?? default(PatchIntensity);
        int tryCnt = 0;
        // Draws a random stat up to 100 times. A draw succeeds only if the champion's attribute
        // allows that stat and the rounded delta is nonzero, so at most one field ends nonzero. If
        // every draw fails, the patch stays all zero.
        while (tryCnt < 100)
        {
            tryCnt++;

            int mode = UnityEngine.Random.Range(0, 6);

            if (mode == 0 && champ.Attribute.PatchAttack)
            {
                var baseValue = champ.Attack + patch.Attack;

                // The floor keeps total attack at 20 or more. Base 25, up −0.8 and an intensity of
                // 10 give −8; the floor is −5, so −5 is used.
                patched.Attack = Mathf.Max(-baseValue + 20, Mathf.RoundToInt(up * intensity.AttackIntensity()));

                if (patched.Attack != 0)
                    break;
            }
            else if (mode == 1 && champ.Attribute.PatchMagic)
            {
                var baseValue = champ.Magic + patch.Magic;

                // Magic uses the same floor of 20 and the attack intensity scale.
                patched.Magic = Mathf.Max(-baseValue + 20, Mathf.RoundToInt(up * intensity.AttackIntensity()));

                if (patched.Magic != 0)
                    break;
            }
            else if (mode == 2 && champ.Attribute.PatchAttackSpeed)
            {
                var action = champ.GetAction("BaseAttack");
                var actionSwitch = champ.GetAction<ActionSwitch>("BaseAttack");

                // Uses the BaseAttack action's delay if that action exists, else the first entry
                // of the switch. The delta is negated so a buff lowers the delay, and the floor
                // keeps the delay at 4 or more.
                var baseValue = (action ? action.Delay : actionSwitch.Actions[0].Delay) + patch.AttackSpeed;

                patched.AttackSpeed = Mathf.Max(-baseValue + 4, -Mathf.RoundToInt(up * intensity.AttackSpeedIntensity()));

                if (patched.AttackSpeed != 0)
                    break;
            }
            else if (mode == 3 && champ.Attribute.PatchDefence)
            {
                var baseValue = champ.Defence + patch.Defence;

                // Defence floor of 1.
                patched.Defence = Mathf.Max(-baseValue + 1, Mathf.RoundToInt(up * intensity.DefenceIntensity()));

                if (patched.Defence != 0)
                    break;
            }
            else if (mode == 4 && champ.Attribute.PatchHp)
            {
                var baseValue = champ.MaxHp + patch.MaxHp;

                // Max HP floor of 500.
                patched.MaxHp = Mathf.Max(-baseValue + 500, Mathf.RoundToInt(up * intensity.HpIntensity()));

                if (patched.MaxHp != 0)
                    break;
            }
            else if (mode == 5 && champ.Attribute.PatchSkillCool)
            {
                Action skill = champ.GetAction("Skill");
                // A champion with no Skill action fails this draw and the loop tries another stat.
                if (skill)
                {
                    var baseValue = skill.Delay + patch.SkillCool;

                    // Negated like attack speed; the floor keeps the skill delay at 5 or more.
                    patched.SkillCool = Mathf.Max(-baseValue + 5, -Mathf.RoundToInt(up * intensity.SkillCoolIntensity()));

                    if (patched.SkillCool != 0)
                        break;
                }
            }
        }

        return patched;
    }
}
