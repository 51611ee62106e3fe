/*
 * Shows one ban slot: Off hides face and name and shows the large ban marker, OnTurn reveals the
 * slot, and Init shows a banned champion with the small marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class BanSlot : MonoBehaviour
{
    public Image Face;
    public I18nLabel Name;
    public GameObject Slot, BanLarge, BanSmall;

    public void Off()
    {
        BanLarge.SetActive(true);
        BanSmall.SetActive(false);
        Face.gameObject.SetActive(false);
        Name.gameObject.SetActive(false);
        Slot.SetActive(false);
    }
    public void OnTurn()
    {
        Slot.SetActive(true);
    }
    public void Init(EntityViewInfo champion)
    {
        Face.gameObject.SetActive(true);
        Name.gameObject.SetActive(true);
        Face.sprite = champion.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        // Name gets a lookup key of the form champion.<lowercased name>, not display text.
        Name.text = $"champion.{champion.Name.ToEnLower()}";
        Slot.SetActive(false);
        BanLarge.SetActive(false);
        BanSmall.SetActive(true);
    }
}
