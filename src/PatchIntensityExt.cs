/// <summary>
/// The largest change a patch makes to one stat at each intensity (a patch rolls 50-100% of it).
/// </summary>
public static class PatchIntensityExt
{
    public static float AttackIntensity(this PatchIntensity intensity) => Scale(intensity, 4);
    public static float AttackSpeedIntensity(this PatchIntensity intensity) => Scale(intensity, 2);
    public static float DefenceIntensity(this PatchIntensity intensity) => Scale(intensity, 2);
    public static float HpIntensity(this PatchIntensity intensity) => Scale(intensity, 100);
    public static float SkillCoolIntensity(this PatchIntensity intensity) => Scale(intensity, 10);

    // Weak is half the normal change and Strong one and a half times it.
    static float Scale(PatchIntensity intensity, float normal)
    {
        switch (intensity)
        {
            case PatchIntensity.Weak: return normal / 2;
            case PatchIntensity.Strong: return normal * 3 / 2;
            default: return normal;
        }
    }
}
