using System.Globalization;

/// <summary>
/// Case changes that do not depend on the machine's language (keys are built from them).
/// </summary>
public static class StringExt
{
    public static string ToEnLower(this string s)
    {
        return s.ToLower(CultureInfo.InvariantCulture);
    }

    public static char ToEnUpper(this char c)
    {
        return char.ToUpper(c, CultureInfo.InvariantCulture);
    }
}
