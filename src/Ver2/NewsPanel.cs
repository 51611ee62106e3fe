/*
 * Shows one news item in full. Open sets the title, rebuilds the view with the content prefab for
 * the item's type, resets the scroll to the top and pushes the panel on the focus stack. Update
 * counts the time since Open, and DimmedClose only closes once that passes one second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class NewsPanel : PopupWindow {
        public NewsConfig Config;
        public I18nLabel Title;
        public UIList View;

        public Image Dimmed;

        public GameObject Scroll;
        public GameObject ScrollText;

        /// <summary>
        /// 0xc8/0xff is about 0.78 opacity, used for the backdrop unless the panel was opened from
        /// the mail list.
        /// </summary>
        private float Alpha = (float)0xc8 / 0xff;

        private float LoadTime;

        public void Open(News news, bool fromMail = false) {
            LoadTime = 0;
            Dimmed.color = new Color(Dimmed.color.r, Dimmed.color.g, Dimmed.color.b, fromMail ? 0f : Alpha);
            Title.text = news.TitleKey;
            Title.SetBuildParam(news.TitleParam);
            View.Clear();
            View.Add<News>(Config.NewsByType[news.Type], (obj, data) => {
                obj.GetComponent<NewsContents>().Init(data, false);
            }, news);
            View.FitHeight();
            View.SetY(0);
            // Resets the scroll content too, so an item shown earlier does not leave the new one
            // scrolled down.
            View.GetComponent<ScrollRect>().content.anchoredPosition = new Vector2(0, 0);
            Syvovan.UI.FocusStack.Push(GetComponent<CanvasGroup>(), true);

            // Scroll hints show only while a pad is the input. Update repeats this each frame so
            // the hints follow device switches while the panel is open.
            Scroll.SetActive(InputHandler.IsPad);
            ScrollText.SetActive(InputHandler.IsPad);
        }

        public void DimmedClose() {
            // LoadTime restarts at 0 on each Open, so a backdrop click does nothing during the
            // first second.
            if (LoadTime > 1) {
                Close();
            }
        }

        private void Update() {
            LoadTime += Time.deltaTime;
            Scroll.SetActive(InputHandler.IsPad);
            ScrollText.SetActive(InputHandler.IsPad);
        }
    }
}
