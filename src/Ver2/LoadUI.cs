/*
 * A popup that lists save files and switches between load and delete mode. Render rebuilds the
 * list from the ".tfm" files on disk, newest name first, and gives each row its path through
 * LoadSlot.Init. Rows call back into LoadSlot or DeleteSlot. Loading replaces Store.Global and
 * switches scenes. Deleting asks for confirmation, removes the local file, its backup and the
 * Steam copy, then rebuilds the list and moves gamepad focus.
 */
using Syvovan;
using Syvovan.UI;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class LoadUI : PopupWindow {
        public Config Config;
        public InputHandler Input;

        public GameObject SlotPrefab;
        public GameObject CategorySlotPrefab;
        public UIList View;

        public bool IsDeleteState = false;

        public GameObject ToDelete;
        public GameObject ToLoad;

        public void ToggleState() {
            // ToDelete and ToLoad are the two mode buttons, and only the one that switches to the
            // other mode is shown.
            IsDeleteState ^= true;
            ToDelete.SetActive(!IsDeleteState);
            ToLoad.SetActive(IsDeleteState);
        }
        void Start() {
            Input.BindButton(ButtonType.X, 0, ToggleState);
        }

        protected override void OpenInternal() {
            // Each open starts in load mode, whatever mode the window was closed in.
            IsDeleteState = false;
            gameObject.SetActive(true);

            // The list treats a row as selected when its child button is the EventSystem's
            // selected object.
            View.Checker = (GameObject obj) => {
                var button = obj.transform.GetComponentInChildren<Button>();
                return button && button.gameObject == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            };

            ToDelete.SetActive(!IsDeleteState);
            ToLoad.SetActive(IsDeleteState);

            Render();
        }

        public void DeleteSlot(string path) {
            Modal.Init(
                delegate {
                    FileHandler.Delete(path);
                    FileHandler.Delete($"{path}_backup");
                    SteamworksHandler.DeleteFile(path);

                    // The pop closes the confirmation modal before the list is rebuilt.
                    FocusStack.Pop(true);

                    // The selected index is kept across Render so gamepad focus can land near the
                    // deleted row.
                    var current = View.SelectedIndex;
                    Render();
                    if (InputHandler.IsPad) {
                        // If the deleted row was last, step back one. For example, with 2 entries
                        // left and index 2 selected, focus moves to index 1. An empty result goes
                        // to the window itself.
                        if (View.Data.Count <= current) {
                            current--;
                        }
                        if (current < 0) {
                            GetComponent<UIElement>().TriggerFocus();
                        } else {
                            InputHandler.Focused = View.Get(current);
                        }
                    }
                },
                "save.modal.delete",
                null,
                "common.yes",
                null,
                "common.cancel",
                null
            );
        }

        public void LoadSlot(string path) {
            // Remembers this file as the one most recently played before the game state is
            // replaced.
            FileHandler.SetPrefsString("RecentPlaying", path);
            // The new global Store must exist before the scene loads, since in-game objects read
            // Store.Global when they start.
            Store.Global = new Store(
                Config, 
                path,
                true
            );

            SceneManager.LoadScene("InGameScene");
        }

        private void Render() {
            View.Clear();
            // Index 0 is a category header, so save rows start at index 1.
            View.AddDown(
                CategorySlotPrefab,
                delegate (GameObject obj, int data) { },
                0
            );
            // Keeps bare file names and only those that end exactly in ".tfm".
            var paths = FileHandler.GetFiles("*.tfm").Select((string p) => { return Path.GetFileName(p); }).Where((p) => { return p.EndsWith(".tfm"); }).ToList();
            paths.Sort();
            // Sorting and then reversing orders names from last to first.
            paths.Reverse();
            View.AddDownRange(
                SlotPrefab,
                delegate (GameObject obj, string data) {
                    // The file named "recent.tfm" is marked as the auto save row.
                    obj.GetComponent<LoadSlot>().Init(this, data, data == "recent.tfm");
                },
                paths
            );
        }
    }
}
