/*
 * Fills the mailbox popup with the player's news, newest first, with one header per item. Each
 * header is wired to the shared news panel, which opens when the header is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ver2 {

    public class MailBox : PopupWindow {
        public NewsConfig NewsConfig;
        public UIList HeaderList;
        public GameObject HeaderPrefab;

        public NewsPanel News;

        protected override void OpenInternal() {
            // The list is copied before reversing, so the stored NewsAll order stays untouched
            // while the last-added item lands on top.
            List<News> newsAll = new List<News>(Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).NewsAll);
            newsAll.Reverse();

            HeaderList.Init(HeaderPrefab, (obj, data) => {
                obj.GetComponent<MailHeader>().Init(News, data);
            }, newsAll);
        }

    }
}
