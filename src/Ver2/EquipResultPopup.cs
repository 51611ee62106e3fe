/*
 * Plays the reveal of a finished craft. Once the popup opens, one coroutine flashes random
 * craftable items with growing delays, while a second coroutine waits for it to finish or for any
 * key press. When either happens, the flashing stops, TodayData.CreateItem turns the slot into an
 * item, and that item is shown, with its price only when the call reports a sale. Input focus
 * stays locked and the close button stays disabled until 0.6 seconds after the result appears.
 * Closing refreshes the making slots of the equipment list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class EquipResultPopup : PopupWindow
    {
        public Config Config;
        public UILayoutConfig Layout;

        public Image Icon;
        public I18nLabel Name;
        public I18nLabel Category;
        public Text Desc;
        public I18nLabel Price;

        public Button CloseButton;
        public EquipList Equips;

        public AudioClip Sound;
        public AudioClip Result;

        /// <summary>
        /// Making slot index given to Open; CreateItem uses it when the reveal ends.
        /// </summary>
        int Slot;

        /// <summary>
        /// Pool for the random flashes: every item config flagged FromMaking across all
        /// Config.Items lists, gathered on the first enable only.
        /// </summary>
        List<ItemConfig> FromMakings;

        void OnEnable()
        {
            if (FromMakings != null) return;
            FromMakings = Config.Items
                .SelectMany(l => l.Where(c => c.FromMaking))
                .ToList();
        }

        public void Open(int slot)
        {
            Slot = slot;
            // Slot has to be set before the reveal coroutines reach CreateItem.
            Open();
        }
        protected override void OpenAfter()
        {
            // Reset so that a second opening, after EndRoutine was left true, does not skip
            // straight to the result.
            EndRoutine = false;

            // The enumerator is kept in a field so ResultAfterRoutine can stop this exact run
            // early.
            Routine = ResultRoutine();

            AudioHandler.PlaySfxClip(Sound);

            InputHandler.Focused = null;
            // Focus is cleared and locked until the result is shown, and the close button is
            // disabled for the same span.
            FocusStack.Lock();

            Price.gameObject.SetActive(false);
            CloseButton.interactable = false;
            StartCoroutine(Routine);
            StartCoroutine(ResultAfterRoutine());
        }

        void Render(ItemConfig item)
        {
            Category.text = $"item.type{(int)item.Type}";
            Name.text = item.Key;
            Name.color = Layout.GetColor($"ItemLevel{item.Level}");
            Desc.text = item.Desc;
            Icon.sprite = item.Icon;
        }
        bool EndRoutine;
        IEnumerator Routine;
        /// <summary>
        /// Draws a fresh random entry of FromMakings on each read, so every Render(RandomItem) call
        /// can show a different item.
        /// </summary>
        ItemConfig RandomItem => FromMakings.RandomSelect(default(UnityRandom));

        IEnumerator ResultAfterRoutine()
        {
            // Ends when ResultRoutine finishes its last stage or any key is pressed; the yield
            // comes first, so key checks begin on the next frame.
            while (!EndRoutine)
            {
                yield return null;
                if (InputHandler.AnyKey) EndRoutine = true;
            }

            // Stopping the flashing routine keeps it from overwriting the real result when a key
            // press cut it short.
            StopCoroutine(Routine);

            AudioHandler.StopSfxClip();
            // isSell decides whether the price label is visible; the price text is filled in
            // either way.
            var (isSell, item) = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).CreateItem(Slot);
            AudioHandler.PlayOneShot(Result);

            Render(item);
            Price.gameObject.SetActive(isSell);
            Price.SetBuildParam(new Dictionary<string, string>
            {
                { "gold", item.Price.ToString() },
            });

            // A short pause before focus and the close button return, so the key that skipped the
            // reveal cannot close the popup at once.
            yield return new WaitForSeconds(.6f);

            FocusStack.Unlock();
            CloseButton.interactable = true;

            GetComponent<UIElement>().TriggerFocus();
        }
        /// <summary>
        /// Five stages of random flashes with rising delays: 20 × 0.02, 14 × 0.04, 10 × 0.08, 6 ×
        /// 0.1 and 7 × 0.2 seconds, which is 3.76 seconds of waits before EndRoutine is set.
        /// </summary>
        IEnumerator ResultRoutine()
        {
            //구간1
            for (int i = 0; i < 20; i++) {
                Render(RandomItem);
                yield return new WaitForSeconds(0.02f);
            }

            //구간2
            for (int i = 0; i < 14; i++) {
                Render(RandomItem);
                yield return new WaitForSeconds(0.04f);
            }

            //구간3
            for (int i = 0; i < 10; i++) {
                Render(RandomItem);
                yield return new WaitForSeconds(0.08f);
            }

            //구간4
            for (int i = 0; i < 6; i++) {
                Render(RandomItem);
                yield return new WaitForSeconds(0.1f);
            }

            //구간5
            for (int i = 0; i < 7; i++) {
                Render(RandomItem);
                yield return new WaitForSeconds(0.2f);
            }

            EndRoutine = true;
        }

        public override void Close()
        {
            base.Close();

            // Redraws the making slots so they show the state that CreateItem left behind.
            Equips.RenderMakings();
        }
    }
}
