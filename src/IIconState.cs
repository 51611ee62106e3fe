/// <summary>
/// A state that exposes its Icon as a string.
/// </summary>
internal interface IIconState {
    string Icon { get; }
}
