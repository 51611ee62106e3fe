// Stands in for UnityEngine.InputSystem.PlayerInput: the device scheme in use. The host sets the
// scheme and sends the action messages ("OnA", "OnNavigate"...) with an InputValue.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme = "";
    }
}
