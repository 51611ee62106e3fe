/*
 * Shows one equipped item from Config.Items[type][id] and, on click, opens the change-equipment
 * popup for that item's type. A notice marker stays visible whenever TodayData.ItemGet holds an
 * entry whose first value matches the stored type.
 */
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Ver2
{
    public class EquipSlot : MonoBehaviour
    {
        public UILayoutConfig Layout;
        public Config Config;

        public I18nLabel Name;
        public Text Desc;
        public Image Icon;
        public I18nLabel Type;
        public ChangeEquipPopup Popup;

        public GameObject Noti;

        public int TypeValue;

        public void Init(int type, int id)
        {
            var item = Config.Items[type][id];
            Type.text = $"item.type{(int)item.Type}";
            Name.text = item.Key;
            Name.color = Layout.GetColor($"ItemLevel{item.Level}");
            Desc.text = item.Desc;
            Icon.sprite = item.Icon;

            // Listeners are cleared first so that calling Init again does not stack several popup
            // openings on one click.
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                Popup.Open((int)item.Type);
            });

            // Kept for the notice check that Update runs every frame.
            TypeValue = type;
        }

        void Update()
        {
            Noti.SetActive(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).ItemGet.Any(item => item.Item1 == TypeValue));
        }
    }
}
