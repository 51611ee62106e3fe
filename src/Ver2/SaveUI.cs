/*
 * Save popup that lists the auto-save "recent.tfm", then a category row, then every other .tfm
 * file, and runs new, overwrite and delete through confirm modals. IsDeleteState is shared with
 * each SaveSlot, which reads it on click and every frame. X toggles the mode and Y starts a new
 * save. After a file changes, Render rebuilds the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Syvovan.UI;
using System.Linq;
using System.IO;

namespace Ver2
{
    public class SaveUI : PopupWindow
    {
        public InputHandler Input;
        public GameObject SlotPrefab;
        public GameObject CategorySlotPrefab;
        public UIList View;
        public bool IsDeleteState = false;
        public GameObject ToDelete;
        public GameObject ToSave;

        public void ToggleState() {
            IsDeleteState = !IsDeleteState;
            ToDelete.SetActive(!IsDeleteState);
            ToSave.SetActive(IsDeleteState);
        }

        void Start() {
            Input.BindButton(ButtonType.X, 0, ToggleState);
            Input.BindButton(ButtonType.Y, 0, NewSave);
        }

        protected override void OpenInternal() {
            // Each open starts in save mode.
            IsDeleteState = false;
            gameObject.SetActive(true);
            // An entry counts as selected when its child Button is the EventSystem's current
            // selection.
            View.Checker = (obj) => obj.transform.GetComponentInChildren<Button>() && obj.transform.GetComponentInChildren<Button>().gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            ToDelete.SetActive(!IsDeleteState);
            ToSave.SetActive(IsDeleteState);
            Render();
        }

        public void DeleteSlot(string path) {
            Modal.Init(() => {
                // Its backup and Steam cloud copy go too, as in LoadUI, so the save cannot come back.
                FileHandler.Delete(path);
                FileHandler.Delete($"{path}_backup");
                SteamworksHandler.DeleteFile(path);
                FocusStack.Pop(true);
                // On a pad, focus returns to the same index after the list is rebuilt. If the
                // deleted entry was the last one, focus moves up one: index 4 with 4 entries left
                // becomes 3. A negative index focuses the window instead.
                var prev = View.SelectedIndex;
                Render();
                if (InputHandler.IsPad) {
                    if (View.Data.Count <= prev)
                        prev -= 1; 
                    if (prev < 0) {
                        GetComponent<UIElement>().TriggerFocus();
                        return;
                    }
                    GameObject obj = View.Get(prev);
                    InputHandler.Focused = obj;
                }
            }, "save.modal.delete", null, "common.yes", null, "common.cancel");
        }

        public void SaveSlot(string path, SaveSlot slot) {
            Modal.Init(() => {
                Store.Global.SaveFile(path);
                // Re-inits the slot so its preview shows the file's new contents.
                slot.Init(this, path, false);
                FocusStack.Pop(true);
            }, "save.modal.overwrite", null, "common.yes", null, "common.cancel");
        }

        void Render() {
            View.Clear();
            View.Add(SlotPrefab, (GameObject obj, string data) =>
            {
                obj.GetComponent<SaveSlot>().Init(this, data, true);
            }, "recent.tfm");
            View.AddDown(CategorySlotPrefab, (GameObject obj, int data) =>
            {
            }, 0);
            // recent.tfm is filtered out here because it is already the first entry.
            var files = FileHandler.GetFiles("*.tfm")
                .Select(p => Path.GetFileName(p))
                .Where(p => p != "recent.tfm")
                .ToList();
            // Files are sorted by name and then reversed. Names made by NewSave hold UtcNow.Ticks,
            // so when the numbers have equal digit counts, newer saves come first.
            files.Sort();
            files.Reverse();
            View.AddDownRange(SlotPrefab, (GameObject obj, string data) =>
            {
                obj.GetComponent<SaveSlot>().Init(this, data, false);
            }, files);
        }

        public void NewSave() {
            Modal.Init(() => {
                string path = $"slot_{System.DateTime.UtcNow.Ticks}.tfm";
                Store.Global.SaveFile(path);
                FocusStack.Pop(true);
                Render();
                GetComponent<UIElement>().TriggerFocus();
            }, "save.modal.new", null, "common.yes", null, "common.cancel");
        }
    }
}
