/// <summary>
/// Equipment item kinds: headset, controller, chair and uniform.
/// </summary>
public enum ItemType {
    Headset,
    Controller,
    Chair,
    Uniform,
}
