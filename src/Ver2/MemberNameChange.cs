/*
 * Popup for renaming an athlete. Names shorter than 2 characters show a warning and are refused.
 * An accepted name updates the local text table and is sent to the server; the popup then
 * refreshes the brief and the matching member list row, and closes.
 */
using UnityEngine;

namespace Ver2
{
    public class MemberNameChange : PopupWindow
    {
        public ConsoleInputField Name;
        public GameObject Warn;
        public MemberList List;
        public AthleteBrief Brief;

        int ID;

        /// <summary>
        /// Seeds the field with the localized display name and shows this popup on top of the focus
        /// stack.
        /// </summary>
        public void Init(Athlete athlete)
        {
            ID = athlete.ID;
            Name.text = I18n.Info.Table.Get(athlete.Name);
            Syvovan.UI.FocusStack.Push(GetComponent<CanvasGroup>(), true);
        }

        void Update()
        {
            Warn.SetActive(Name.text.Length < 2);
        }

        public void ChangeName()
        {
            if (Name.text.Length < 2)
                return;

            var athlete = Store.Global.Get<Athlete>(ID);
            // The table entry under the athlete's name key is changed, so any label that refreshes
            // shows the new name.
            I18n.Info.Table.ChangeName(athlete.Name, Name.text);
            NetworkHandler.Instance.SendToServer(new ChangeNamePacket()
            {
                ID = athlete.ID,
                Name = Name.text
            });

            Brief.Name.Refresh();
            // Finds the list row whose MemberSlot points at this athlete; rows without a
            // MemberSlot are skipped.
            var slot = List.Members.Data.Find(g => g.GetComponent<MemberSlot>() && g.GetComponent<MemberSlot>().Info == athlete).GetComponent<MemberSlot>();
            slot.Name.Refresh();

            Close();
        }
    }
}
