/// <summary>
/// Shared config names.
/// </summary>
public static class ConfigCommon
{
    /// <summary>
    /// The four item slots (Config.Items order: Headset, Controller, Chair, Uniform) under the
    /// names of what they hold.
    /// </summary>
    public enum ItemType
    {
        Item,
        ChangeableTitle,
        UnchangeableTitle,
        Gem,
    }
}
