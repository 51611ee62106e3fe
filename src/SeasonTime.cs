/*
 * Holds an in-game date as season and day, with four days to a month.
 */
using System.Globalization;

/// <summary>
/// 시즌 시간 pair
/// </summary>
[System.Serializable]
public class SeasonTime
{
    public int Season;
    public int Day;
    public int Run;

    public SeasonTime(int season, int day)
    {
        Season = season;
        Day = day;
        Run = 0;
    }

    /// <summary>
    /// Days 1 to 4 are month 1 and day 5 starts month 2.
    /// </summary>
    public int Month => 1 + (Day - 1) / 4;

    public string MonthStr
    {
        get
        {
            // English and Russian use their culture's month abbreviation; every other language
            // shows the month number.
            switch (FileHandler.GetPrefsString("Language", "en"))
            {
                case "en":
                    return CultureInfo.GetCultureInfo("en").DateTimeFormat.GetAbbreviatedMonthName(Month);
                case "ru":
                    return CultureInfo.GetCultureInfo("ru").DateTimeFormat.GetAbbreviatedMonthName(Month);
                default:
                    return Month.ToString();
            }
        }
    }

    /// <summary>
    /// Week within the month: day 5 gives week 1 and day 8 week 4.
    /// </summary>
    public int Week => (Day - 1) % 4 + 1;

    public override string ToString()
    {
        return $"{Season}, {Day}";
    }
}
