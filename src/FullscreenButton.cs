/*
 * Polls Screen.fullScreen every frame, so the label key matches the current mode whatever changed
 * it. Toggle delegates to ResolutionManager.
 */
using UnityEngine;

public class FullscreenButton : MonoBehaviour
{
    public I18nLabel State;

    public void Toggle()
    {
        ResolutionManager.Instance.ToggleFullscreen();
    }

    private void Update()
    {
        if (Screen.fullScreen)
        {
            State.text = "setting.fullscreen";
        } else
        {
            State.text = "setting.window";
        }
    }
}
