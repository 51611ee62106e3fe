/*
 * Lets a gamepad step an AudioButton left or right with A on this focused arrow, repeating while A
 * is held.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    public bool IsLeft;
    private bool Pressed;
    public AudioButton Audio;
    private float PressTime;

    void Start()
    {
        var input = GameObject.FindGameObjectWithTag("InputHandler").GetComponent<InputHandler>();
        // A press counts only on a pad with this object focused, while release clears the hold
        // unconditionally.
        input.BindButton(ButtonType.A, (p) => { return InputHandler.IsPad && InputHandler.Focused == gameObject; }, OnPress);
        input.BindRelease(ButtonType.A, 0, OnRelease);
    }

    public void OnPress()
    {
        Pressed = true;
        // Starting at -0.6 delays the repeat: the first repeat comes about 0.625 s after the
        // press, then one every 0.025 s, at most one per frame.
        PressTime = -0.6f;
        UpdateVolume();
    }

    void UpdateVolume()
    {
        if(IsLeft)Audio.OnLeft();
        else Audio.OnRight();
    }

    public void OnRelease()
    {
        Pressed = false;
    }

    private void Update()
    {
        // Moving pad focus away ends the hold even without a release.
        if (Pressed && InputHandler.IsPad && InputHandler.Focused != gameObject) Pressed = false;
        if (Pressed)
        {
            PressTime += Time.deltaTime;

            if (PressTime >= 0.025f)
            {
                UpdateVolume();
                PressTime = 0;
            }
        }
    }
}
