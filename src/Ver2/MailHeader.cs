/*
 * Shows one mailbox row for a news item: its icon, localized title with parameters, and date built
 * from season, month and week. The row keeps its confirm marker in step with the item and opens
 * the item in the news panel when clicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class MailHeader : MonoBehaviour {
        public NewsConfig Config;

        public I18nLabel Title;

        public News Info;
        public Image Icon;
        public GameObject NeedConfirm;
        public I18nLabel Date;

        private NewsPanel Panel;

        public void Init(NewsPanel panel, News news) {
            Panel = panel;
            Info = news;
            Icon.sprite = Config.IconByType[news.Type];
            Title.text = news.TitleKey;
            Date.SetBuildParam(new Dictionary<string, string>() {
                { "year", news.Date.Season.ToString() },
                { "month",  news.Date.MonthStr },
                { "week", news.Date.Week.ToString() }
            });
            Title.SetBuildParam(news.TitleParam);
        }

        /// <summary>
        /// Runs every frame after Update, so the marker disappears as soon as the item's
        /// NeedConfirm turns false.
        /// </summary>
        private void LateUpdate() {
            NeedConfirm.SetActive(Info.NeedConfirm);
        }

        public void Click() {
            // Passing true leaves the panel's dim backdrop fully transparent.
            Panel.Open(Info, true);
        }
    }
}
