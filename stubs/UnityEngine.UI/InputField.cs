// Stands in for UnityEngine.UI.InputField: holds the typed text and whether it has focus. The host
// types by setting text and ends an edit by invoking onEndEdit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public Text textComponent;

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        string value = "";
        bool focused;

        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (v == this.value)
                {
                    return;
                }
                SetTextWithoutNotify(v);
                onValueChanged.Invoke(v);
            }
        }

        public void SetTextWithoutNotify(string input)
        {
            value = input ?? "";
            if (textComponent)
            {
                textComponent.text = value;
            }
        }

        public bool isFocused => focused;

        public void ActivateInputField()
        {
            focused = true;
        }

        public void DeactivateInputField()
        {
            focused = false;
        }
    }
}
