/*
 * Shows one champion in the balance popup's list and passes clicks back to it. Init must run first
 * to store the popup and the champion name. Select hands that name to the popup, and Update
 * highlights the slot each frame while the popup's Selected matches it.
 */
using Syvovan.UI;

using UnityEngine;
using UnityEngine.UI;

public class BalanceChampSlot : MonoBehaviour
{
    public Config Config;
    public I18nLabel Category;
    public I18nLabel Name;
    public Image Face;

    BalanceChampPopup Popup;

    public string ChampName;

    public void Select()
    {
        Popup.SelectChamp(ChampName);
    }

    public void Init(BalanceChampPopup popup, ChampionInfo info, PatchData patch)
    {
        Popup  = popup;
        ChampName = info.Name;

        Face.sprite = Config.GetEntityViewInfo(info.Name).Face;
        Face.SetNativeSize();

        // The Ogre face sits 4 units up; every other face sits 8 units down.
        if (info.Name == "Ogre") Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 4f);
        else Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -8f);

        Name.text = info.NameKey;
        Category.text = info.Category.ToKey();

        GetComponent<ViewChampStat>().Init(info, patch);
    }

    void Update()
    {
        GetComponent<UIHover>().Focused = Popup.Selected == ChampName;
    }
}
