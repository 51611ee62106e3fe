/*
 * Shows one AI team's logo and name, preferring saved custom data over the configured default, and
 * opens the edit popup for its symbol when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamListSlot : MonoBehaviour
{
    public Config Config;
    public Image Logo;
    public Text Name;

    private int Symbol;
    private ChangeTeamInfoPopup Popup;

    public void Init(ChangeTeamInfoPopup popup, int symbol)
    {
        Popup = popup;
        Symbol = symbol;

        UpdateData();
    }

    public void Click()
    {
        Popup.Open(Symbol);
    }

    public void UpdateData()
    {
        var teamConfig = Config.FindTeamBySymbol(Symbol);
        // With no AI team data, or no entry for this symbol, the config defaults are used.
        var preData = CommonStore.Data.AITeamData?.GetData(Symbol);
        if (preData != null)
        {
            Logo.sprite = preData.Logo.Logo;
            Name.text = preData.Name;

            return;
        }

        Logo.sprite = Config.TeamLogo.Symbol[teamConfig.Symbol];
        Name.text = I18n.Info.Table.Get(teamConfig.Name);
    }
}
