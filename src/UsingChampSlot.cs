/*
 * Shows one champion in the usage popup and whether it is chosen. Init stores the popup, looks up
 * the champion's index by name, and sets the labels and face, placing Ogre's face at y 4 and
 * others at y -8. Update copies Popup.Data.IsUsed into the hover highlight every frame, and Select
 * asks the popup to toggle the champion.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UsingChampSlot : MonoBehaviour
{
    private UsingChampPopup Popup;
    private int ID;

    public I18nLabel Category;
    public I18nLabel Name;
    public Image Face;

    public void Init(UsingChampPopup popup, ChampionInfo info)
    {
        Popup = popup;
        ID = Store.Global.Config.Game.GetChampionIndex(info.Name);
        Face.sprite = Store.Global.Config.GetEntityViewInfo(info.Name).Face;
        Face.SetNativeSize();
        if (info.Name == "Ogre")
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 4);
        }
        else
        {
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -8);
        }
        Name.text = info.NameKey;
        Category.text = info.Category.ToKey();
        Update();
    }

    private void Update()
    {
        GetComponent<UIHover>().Focused = Popup.Data.IsUsed(ID);
    }

    public void Select()
    {
        Popup.ToggleUse(ID);
    }
}
