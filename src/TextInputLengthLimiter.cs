/// <summary>
/// Keeps typed names within a length: LimitText cuts a text to at most max characters.
/// </summary>
public static class TextInputLengthLimiter
{
    public static string LimitText(string text, int max)
    {
        if (text == null || text.Length <= max)
            return text;
        return text.Substring(0, max);
    }
}
