using UnityEngine;
using UnityEngine.UI;

public class GridView : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
