/// <summary>
/// Records the frame of an interaction together with the champion it targeted.
/// </summary>
public class InteractInfo
{
    public int Frame;
    public Champion Target;
}
