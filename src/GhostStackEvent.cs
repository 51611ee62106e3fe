/// <summary>
/// Event data that carries a single Stack count.
/// </summary>
public struct GhostStackEvent
{
    public int Stack;
}
