/*
 * Binds the Y button to Process, active while the input handler's State is below 100.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ProcessButton : MonoBehaviour
{
    public InputHandler Input;
    public GameDataHandler DataHandler;

    private void Awake()
    {
        Input.BindButton(ButtonType.Y, h => h.State < 100, Process);
    }

    public void Process()
    {
    }
}
