/// <summary>
/// News type codes after the ones News.cs writes as numbers (3 Sponser ... 12 TrainingReport);
/// NewsConfig lists are indexed by them.
/// </summary>
public enum NewsType
{
    Gift = 13,
    WorldsReport,
    EventMatchReport,
    League,
    NewChampReport,
}
