// Stands in for UnityEngine.InputSystem.PlayerInput: the component that owns a player's devices. The host
// sends the action messages (OnA, OnNavigate ... with an InputValue) to the components on its object and sets
// currentControlScheme to the kind of device last used ("Gamepad" or "Keyboard").
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme { get; set; } = "Keyboard";
    }
}
