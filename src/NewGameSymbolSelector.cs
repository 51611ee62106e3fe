/*
 * One cell of the paged logo grid, acting either as the import button or as a built-in or custom
 * logo choice that reports back through IProfilePanel. Pressing the import button opens a
 * multi-select PNG file dialog and adds each chosen file to CommonStore.Data. It then shifts the
 * panel's custom selection, saves and redraws the page.
 */
using UnityEngine;
using UnityEngine.UI;
using SFB;

public class NewGameSymbolSelector : MonoBehaviour
{
    public TeamLogoConfig Logo;
    public Image Symbol;
    public GameObject Normal;
    public GameObject Selected;
    public GameObject IsCustom;
    public GameObject CustomButton;

    IProfilePanel Panel;
    int ID;

    public void InitCustomButton(IProfilePanel panel)
    {
        Panel = panel;
        CustomButton.SetActive(true);
        Normal.SetActive(false);
        Selected.SetActive(false);
    }

    public void Init(IProfilePanel panel, int id, int sel)
    {
        CustomButton.SetActive(false);

        Panel = panel;
        ID = id;
        Normal.SetActive(id != sel);
        Selected.SetActive(id == sel);

        if (id >= 0)
        {
            IsCustom.SetActive(false);

            // Built-in ids past the end of the list give a blank cell in its normal state.
            if (id >= Logo.Symbol.Count)
            {
                Symbol.gameObject.SetActive(false);
                Normal.SetActive(true);
                Selected.SetActive(false);
                return;
            }

            Symbol.gameObject.SetActive(true);
            Symbol.sprite = Logo.Symbol[id];
        }
        else
        {
            // Negative ids count back from the end of CustomLogos, so -1 shows the last entry.
            id = CommonStore.Data.CustomLogos.Count + id;
            IsCustom.SetActive(true);
            Symbol.gameObject.SetActive(true);
            Symbol.sprite = CommonStore.Data.CustomLogos[id].Logo;
        }
    }

    public void Select()
    {
        // Blank filler cells past the built-in list do nothing; custom ids are negative and always
        // pass, and the import button's cell keeps the id of what it showed before.
        if (!CustomButton.activeSelf && ID >= Logo.Symbol.Count)
            return;

        if (!CustomButton.activeSelf)
            Panel.Select(ID);
        else
        {
            var paths = StandaloneFileBrowser.OpenFilePanel("Load File", "", "png", true);

            foreach (var path in paths)
                CommonStore.Data.AddLogo(path);

            // Passing the number of chosen paths lets a selected custom logo keep pointing at the
            // same entry.
            Panel.AddLogo(paths.Length);
            CommonStore.Save();
            Panel.UpdatePage();
        }
    }
}
