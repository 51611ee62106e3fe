/// <summary>
/// Korean particles written as "은(는)", "이(가)", "을(를)", "과(와)", "아(야)", "이여(여)", "이라(라)"
/// or "으로(로)" after a word are resolved to the form that fits the word's last syllable.
/// </summary>
public static class Korean
{
    // Form after a final consonant, form after a vowel.
    static readonly string[,] Pairs =
    {
        { "은", "는" }, { "이", "가" }, { "을", "를" }, { "과", "와" },
        { "아", "야" }, { "이여", "여" }, { "이라", "라" }, { "으로", "로" },
    };

    public static string ReplaceJosa(string str)
    {
        if (str.IndexOf('(') < 0)
            return str;
        var builder = new System.Text.StringBuilder(str.Length);
        int i = 0;
        while (i < str.Length)
        {
            var match = -1;
            for (int p = 0; p < Pairs.GetLength(0) && i > 0; p++)
            {
                var pattern = $"{Pairs[p, 0]}({Pairs[p, 1]})";
                if (string.CompareOrdinal(str, i, pattern, 0, pattern.Length) == 0)
                {
                    match = p;
                    break;
                }
            }
            if (match < 0)
            {
                builder.Append(str[i]);
                i++;
                continue;
            }
            var prev = str[i - 1];
            builder.Append(UseFirst(prev, Pairs[match, 0] == "으로") ? Pairs[match, 0] : Pairs[match, 1]);
            i += Pairs[match, 0].Length + Pairs[match, 1].Length + 2;
        }
        return builder.ToString();
    }

    /// <summary>
    /// True after a syllable with a final consonant; for "으로" a final ㄹ takes "로". A character
    /// that is not a Hangul syllable keeps the first form.
    /// </summary>
    static bool UseFirst(char prev, bool isRo)
    {
        if (prev < '\uAC00' || prev > '\uD7A3')
            return true;
        var final = (prev - 0xAC00) % 28;
        if (final == 0)
            return false;
        return !(isRo && final == 8);
    }
}
