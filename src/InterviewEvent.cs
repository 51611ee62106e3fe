/// <summary>
/// Event data holding positive and negative counts from an interview.
/// </summary>
public struct InterviewEvent
{
    public int PositiveCount;
    public int NegativeCount;
}
