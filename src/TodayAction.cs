/// <summary>
/// The day's chosen action: none, training or rest.
/// </summary>
public enum TodayAction {
    None,
    Training,
    Rest
}
