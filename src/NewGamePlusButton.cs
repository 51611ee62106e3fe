/*
 * Shows this object only when the NewGamePlus preference, read with default 0, is above zero.
 */
using Ver2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Syvovan.UI;
using Syvovan;

public class NewGamePlusButton : MonoBehaviour {
    void Start() {
        gameObject.SetActive(FileHandler.GetPrefsInt("NewGamePlus", 0) > 0);
    }
}
