/*
 * At Start, sets the Image sprite to the axis icon that Config returns for Type and Outline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AxisNavigator : MonoBehaviour {
    public Config Config;

    public AxisType Type;

    public bool Outline;

    void Start() {
        GetComponent<Image>().sprite = Config.GetAxis(Type, Outline);
    }
}
