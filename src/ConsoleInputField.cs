using UnityEngine.UI;

/// <summary>
/// The game's text input field. InputHandler and the screens look it up by this type: while one
/// has focus, pad and keyboard shortcuts are held back, and with keyboard or mouse it is kept as
/// focus without taking the EventSystem selection.
/// </summary>
public class ConsoleInputField : InputField
{
}
