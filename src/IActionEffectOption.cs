/// <summary>
/// Marks an effect option interface (range, on-hit effects).
/// </summary>
public interface IActionEffectOption
{
}
