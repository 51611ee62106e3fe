/// <summary>
/// Published when the player's team qualifies for the world championship.
/// </summary>
public struct GoWorldsEvent
{
}
