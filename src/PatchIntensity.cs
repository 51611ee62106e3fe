/// <summary>
/// Patch strength: weak, normal or strong.
/// </summary>
public enum PatchIntensity {
    Weak, Normal, Strong
}
