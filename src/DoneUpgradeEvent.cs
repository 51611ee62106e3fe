/// <summary>
/// Published when a facility upgrade is bought.
/// </summary>
public struct DoneUpgradeEvent
{
}
