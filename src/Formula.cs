/*
 * Integer combat formulas: defence-scaled damage, effective HP, and speed-scaled frame counts.
 */
using UnityEngine;

public static class Formula
{
    public static int Damage(int Attack, int Defence, int tankMult)
    {
        // Adding 99 + Defence makes the first division round up; for example, Attack 100, Defence
        // 100 and tankMult 100 give 10199 / 200 = 50.
        return (Attack * 100 + 99 + Defence) / Mathf.Max(50, 100 + Defence) * Mathf.Max(tankMult, 1) / 100;
    }

    public static int DefencePoint(int hp, int defence)
    {
        return hp * Mathf.Max(50, 100 + defence) / 100;
    }

    public static int ApplySpeed(int frame, int speed)
    {
        if (frame == 0) return 0;
        return Mathf.Max(frame * 100 / speed, 1);
    }
}
