/*
 * Opens the assigned popup on click. Each frame it keeps the button interactable only while a
 * window is assigned, using Unity's object-to-bool check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    [RequireComponent(typeof(Button))]
    public class PopupOpenButton : MonoBehaviour {

        public PopupWindow Window;

        private void Awake() {
            GetComponent<Button>().onClick.AddListener(() => {
                Window.Open();
            });
        }

        private void OnEnable() {
            // Refreshes on enable so the state is right before the first frame.
            Update();
        }

        private void Update() {
            GetComponent<Button>().interactable = Window;
        }
    }
}
