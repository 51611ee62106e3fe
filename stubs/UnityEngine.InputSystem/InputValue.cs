// Stands in for UnityEngine.InputSystem.InputValue: the value an action message carries (a button
// level as float or bool, or a Vector2 for a stick).
namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;

        public InputValue(object value)
        {
            this.value = value;
        }

        public bool isPressed => value is bool b ? b : value is float f && f >= 0.5f;

        public T Get<T>()
        {
            return value is T v ? v : default;
        }
    }
}
