/*
 * Champion card on the scrim pick screen. It shows the champion's face, name and category, and
 * reports hover and selection to ScrimUI. When a side takes it, it switches to a blue or red
 * picked look with an order badge. Selected blocks repeated picks until CancelPickSlot clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;
using System.Collections.Generic;

namespace Ver2
{
    public class ScrimSlot : MonoBehaviour
    {
        public Config Config;
        public UILayoutConfig Layout;

        ScrimUI UI;
        ChampionInfo Info;

        public Image Background;
        public Image Hover;
        public Image Face;
        public I18nLabel Name;
        public I18nLabel Category;
        public Image Order;
        public List<Sprite> OrderSprite;

        /// <summary>
        /// Set by a pick and cleared by Init or CancelPickSlot; while it is true, OnSelect ignores
        /// input.
        /// </summary>
        bool Selected;

        public ChampionInfo GetInfo()
        {
            return Info;
        }

        public void Init(ScrimUI ui, ChampionInfo info)
        {
            UI = ui;
            Info = info;
            Selected = false;

            Background.sprite = Layout.GetSprite("ScrimSelectBG");
            Order.gameObject.SetActive(false);

            GameObject viewPrefab = Config.GetEntityViewInfo(info.Name).ViewPrefab;
            // The face reuses the sprite from the champion's view prefab, so that prefab needs a
            // SpriteRenderer.
            Face.sprite = viewPrefab.GetComponent<SpriteRenderer>().sprite;
            // Ogre and Werewolf get their own face offsets; every other champion uses (0, -6).
            if(info.Name == "Ogre")
            {
                Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, 4);
            }
            else if(info.Name == "Werewolf")
            {
                Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(4, 0);
            }
            else
            {
                Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -6);
            }
            Name.text = info.NameKey;
            Category.text = info.Category.ToKey();
        }

        public void OnFocus()
        {
            UI.HoverChampion(Info);
        }

        private void Update()
        {
            // Set every frame so the hover tint follows whose turn it is: blue light on the blue
            // turn, red light otherwise.
            if (UI.IsBlueTurn)
                Hover.material.SetColor("_HighlightColor", Layout.GetColor("BlueTeamLight"));
            else
                Hover.material.SetColor("_HighlightColor", Layout.GetColor("RedTeamLight"));
        }

        public void OnSelect()
        {
            if (Selected)
                return;
            UI.SelectChampion(Info);
        }

        public void BluePickSlot(int order)
        {
            Selected = true;
            Background.sprite = Layout.GetSprite("ScrimSelectBlueBG");
            Order.gameObject.SetActive(true);
            // order indexes OrderSprite, so it must be below that list's count.
            Order.sprite = OrderSprite[order];
        }

        public void RedPickSlot(int order)
        {
            Selected = true;
            Background.sprite = Layout.GetSprite("ScrimSelectRedBG");
            Order.gameObject.SetActive(true);
            Order.sprite = OrderSprite[order];
        }

        public void CancelPickSlot()
        {
            Selected = false;
            Background.sprite = Layout.GetSprite("ScrimSelectBG");
            Order.gameObject.SetActive(false);
        }
    }
}
