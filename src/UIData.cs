using System;

/// <summary>
/// Per-team UI state kept in the save.
/// </summary>
[Serializable]
public class UIData : Savable
{
    public int UpgradeTab;

    public void ChangeTab(int tab)
    {
        UpgradeTab = tab;
    }
}
