/*
 * Sets the Image sprite to Config's button icon for Type and Outline, at Start and again every
 * frame so later changes appear.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonNavigator : MonoBehaviour {
    public Config Config;

    public ButtonType Type;

    public bool Outline;

    void Start() {
        GetComponent<Image>().sprite = Config.GetButton(Type, Outline);
    }
    
    void Update() {
        GetComponent<Image>().sprite = Config.GetButton(Type, Outline);
    }
}
