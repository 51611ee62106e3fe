/*
 * Lists what a gift news item gives. GiftView clears its container, then adds one GiftSlot per
 * material type with a non-zero count and, if the gift has an item, one more slot for it. GiftSlot
 * fills icon, name and description either from the item config table or from the material sprite
 * list and count.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class GiftSlot : MonoBehaviour
{
    public UILayoutConfig Layout;
    public Config Config;
    public Image Icon;
    public I18nLabel Name;
    public Text Desc;
    public List<Sprite> MaterialIcon;

    public void InitItem(int itemType, int itemID)
    {
        // Items are indexed first by type and then by ID, so both must be in range.
        var item = Config.Items[itemType][itemID];

        Icon.sprite = item.Icon;
        Name.text = item.Key;
        // The name colour comes from a layout colour named after the item level, e.g. level 2
        // looks up "ItemLevel2".
        Name.color = Layout.GetColor($"ItemLevel{item.Level}");
        Desc.text = item.Desc;
    }

    public void InitMaterial(int type, int count)
    {
        // MaterialIcon is indexed by material type, so it needs one sprite per type GiftView
        // passes (0 to 3).
        Icon.sprite = MaterialIcon[type];
        Name.text = $"item.material.type{type}";
        Desc.text = new I18nString("equip.material.count", I18n.Info.Table).Build(new Dictionary<string, string>()
        {
            { "value", $"{count}" }
        });
    }
}

public class GiftView : NewsContents
{
    public Transform Container;
    public GameObject SlotPrefab;
    public I18nLabel Desc;

    protected override void InitInternal(News news)
    {
        var gift = news as GiftNews;

        ObjectPool.ClearChild(Container);
        Desc.SetBuildParam(new Dictionary<string, string>()
        {
            { "name", gift.Name }
        });

        // Four material slots are checked; a count of 0 shows no slot for that type.
        for (int i = 0; i < 4; i++)
        {
            if (gift.Materials[i] == 0)
                continue;

            var go = Instantiate(SlotPrefab);
            go.GetComponent<GiftSlot>().InitMaterial(i, gift.Materials[i]);
            go.transform.SetParent(Container, false);
        }

        // ItemType -1 means the gift holds no item, so only material slots are shown.
        if (gift.ItemType == -1)
            return;

        var itemGo = Instantiate(SlotPrefab);
        itemGo.GetComponent<GiftSlot>().InitItem(gift.ItemType, gift.ItemID);
        itemGo.transform.SetParent(Container, false);
    }
}
