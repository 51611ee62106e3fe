/// <summary>
/// Marks a state that reports through IsCC whether it counts as CC.
/// </summary>
public interface ICCState {
    bool IsCC { get; }
}
