/*
 * Each frame, shows Target only while the screen is less than 1080 pixels tall.
 */
using UnityEngine;

public class Downsampling : MonoBehaviour
{
    public GameObject Target;
    private void Update()
    {
        Target.SetActive(Screen.height < 1080);
    }
}
