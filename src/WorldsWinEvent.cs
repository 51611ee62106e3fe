/// <summary>
/// Published when the player's team wins the world championship.
/// </summary>
public struct WorldsWinEvent
{
}
