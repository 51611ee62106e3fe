using System;

/// <summary>
/// Marks a public static one-argument method as a subscriber of EventHandler.Publish for its
/// argument's type; SingleOnly subscribers run only in single player.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class SubscribeEventAttribute : Attribute
{
    public bool SingleOnly;
}
