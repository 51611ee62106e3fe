/// <summary>
/// Whether a ban-pick step bans a champion or picks one.
/// </summary>
public enum BanPickState {
    Ban,
    Pick
}
