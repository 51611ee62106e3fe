/*
 * At Start, shows "Ver " followed by Application.version in the Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {
    void Start() {
        GetComponent<Text>().text = "Ver " + Application.version;
    }
}
