/*
 * Keeps a slider value stored in prefs under Key (default 50), shows it rounded, and applies the
 * MasterVolume key to the global listener volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioButton : MonoBehaviour
{
    public string Key;
    public Text Value;
    public Slider Slider;

    public void Start()
    {
        Slider.value = FileHandler.GetPrefsFloat(Key, 50f);
        SetValue();
    }

    public void OnLeft()
    {
        --Slider.value;
    }

    public void OnRight()
    {
        ++Slider.value;
    }

    public void SetValue()
    {
        Value.text = $"{Mathf.RoundToInt(Slider.value)}";
        FileHandler.SetPrefsFloat(Key, Slider.value);

        if (Key == "MasterVolume")
        {
            // Scaled by 0.01, so a slider value of 50 gives volume 0.5.
            AudioListener.volume = Slider.value * 0.01f;
        }
    }
}
