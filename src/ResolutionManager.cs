using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps through the window sizes in Resolutions (smallest first) and toggles full screen; the
/// chosen size and mode are kept in the "Resolution" and "Fullscreen" prefs.
/// </summary>
public class ResolutionManager : MonoBehaviour
{
    public static ResolutionManager Instance;

    public List<Vector2Int> Resolutions;

    int Index;

    public Vector2Int Current => Resolutions[Index];

    void Awake()
    {
        Instance = this;
        Index = Mathf.Clamp(FileHandler.GetPrefsInt("Resolution", Resolutions.Count - 1), 0, Resolutions.Count - 1);
        Screen.fullScreen = FileHandler.GetPrefsInt("Fullscreen", Screen.fullScreen ? 1 : 0) == 1;
        Apply();
    }

    public void ToSmall()
    {
        if (Index > 0)
            Index--;
        Apply();
    }

    public void ToLarge()
    {
        if (Index < Resolutions.Count - 1)
            Index++;
        Apply();
    }

    public void ToggleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
        Apply();
    }

    void Apply()
    {
        FileHandler.SetPrefsInt("Resolution", Index);
        FileHandler.SetPrefsInt("Fullscreen", Screen.fullScreen ? 1 : 0);
        Screen.SetResolution(Current.x, Current.y, Screen.fullScreen);
    }
}
