// Stands in for UnityEngine.InputSystem.InputValue: the value of an input action, handed to the On<Action>
// message methods (OnA, OnNavigate, ...). The host builds one from the raw value: a float or bool for a button,
// a Vector2 for a stick or the arrow keys.
using System;

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        // A button counts as pressed from half travel on.
        const float PressPoint = 0.5f;

        readonly object Value;

        public InputValue(object value)
        {
            Value = value;
        }

        public bool isPressed
        {
            get
            {
                switch (Value)
                {
                    case null: return false;
                    case bool b: return b;
                    case IConvertible c: return Convert.ToSingle(c) >= PressPoint;
                    // Any other value (a stick) is pressed when it is off its rest (default) value.
                    default: return !Value.GetType().IsValueType || !Value.Equals(Activator.CreateInstance(Value.GetType()));
                }
            }
        }

        public T Get<T>()
        {
            return Value == null ? default : (T)Value;
        }
    }
}
