/*
 * Opens a submenu when its button is clicked. It keeps the button's hover highlight on for as long
 * as that submenu is active. The submenu starts hidden.
 */
using Syvovan;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ver2 {
    public class MainButton : MonoBehaviour {
        public SubMenu Sub;

        void Start() {
            GetComponent<Button>().onClick.AddListener(Click);
            Sub.gameObject.SetActive(false);
        }

        void Update() {
            GetComponent<UIHover>().Focused = Sub.gameObject.activeSelf;
        }


        public void Click() {
            Sub.Push();
        }
    }
}
