/*
 * One cell of the paged hair grid. It shows the hair at index id, highlighted when id equals the
 * current selection, and asks the panel to select that hair when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGameHairSelector : MonoBehaviour
{
    public HairConfig Config;
    public Image Hair;
    public GameObject Normal;
    public GameObject Selected;

    IProfilePanel Panel;
    int ID;

    public void Init(IProfilePanel panel, int id, int sel)
    {
        Panel = panel;
        ID = id;

        // Ids past the end of the hair list make a blank cell that Select ignores.
        if (id >= Config.Hairs.Count)
        {
            Hair.gameObject.SetActive(false);
            Normal.SetActive(true);
            Selected.SetActive(false);
        }
        else
        {
            Hair.gameObject.SetActive(true);
            Hair.sprite = Config.Hairs[id];
            Normal.SetActive(id != sel);
            Selected.SetActive(id == sel);
        }
    }

    public void Select()
    {
        if (ID >= Config.Hairs.Count)
            return;

        Panel.SelectHair(ID);
    }
}
