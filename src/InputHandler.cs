/*
 * Turns Input System messages into calls to handlers registered per button or axis. At dispatch,
 * each handler is filtered by its predicate, usually a match on State, and by whether its owning
 * component's object is active. Update also reacts to control-scheme changes: switching to Gamepad
 * refocuses the top of FocusStack and hides the cursor, and switching away clears focus and shows
 * the cursor. Each frame it then restores the EventSystem selection to LastFocus unless the new
 * selection has a FocusHandler. The static Focused and IsPad members find the instance through the
 * "InputHandler" tag.
 */
using Syvovan.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

/// <summary>
/// Pairs a handler with the predicate that decides, at each event, whether it runs.
/// </summary>
public class InputAction<THandler> {
    public THandler Func;
    public InputPred Pred;
}

public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Selects which int-bound handlers fire. A handler bound with state 2 runs only while State is
    /// 2 at the moment the input arrives.
    /// </summary>
    public int State;

    /// <summary>
    /// Handlers run in the order they were bound; each button keeps separate press and release
    /// lists.
    /// </summary>
    readonly Dictionary<ButtonType, List<InputAction<HandleButton>>> ButtonHandler = new();
    readonly Dictionary<ButtonType, List<InputAction<HandleButton>>> ReleaseHandler = new();
    readonly Dictionary<AxisType, List<InputAction<HandleAxis>>> AxisHandler = new();

    public GameObject LastFocus;

    /// <summary>
    /// Any entry present during an Update suppresses the scheme-change reaction and leaves
    /// PreScheme unchanged, so the change is handled on a later frame. The list is cleared every
    /// Update, so blockers must re-add themselves each frame.
    /// </summary>
    public static readonly List<GameObject> BlockSwap = new List<GameObject>();

    /// <summary>
    /// Returns null when no tagged object or component is found; the setter does nothing in that
    /// case.
    /// </summary>
    public static GameObject Focused
    {
        get
        {
            var handler = GameObject.FindGameObjectWithTag("InputHandler");
            if (!handler) return null;
            var input = handler.GetComponent<InputHandler>();
            if (!input) return null;
            return input.LastFocus;
        }

        set
        {
            var handler = GameObject.FindGameObjectWithTag("InputHandler");
            if (!handler) return;
            var input = handler.GetComponent<InputHandler>();
            if (!input) return;
            input.LastFocus = value;
            // On keyboard and mouse, a ConsoleInputField is stored as LastFocus without being
            // selected in the EventSystem. A null value passes this check and clears the
            // selection.
            if (IsPad || !input.LastFocus || !input.LastFocus.GetComponent<ConsoleInputField>())
            EventSystem.current.SetSelectedGameObject(input.LastFocus);
        }
    }

    public static bool IsPad
    {
        get
        {
            var handler = GameObject.FindGameObjectWithTag("InputHandler");
            if (!handler) return false;
            var input = handler.GetComponent<InputHandler>();
            if (!input) return false;
            return input.GetComponent<PlayerInput>().currentControlScheme == "Gamepad";
        }
    }

    /// <summary>
    /// The predicate reads State when the input arrives, not when the handler is bound.
    /// </summary>
    public void BindButton(ButtonType type, int state, HandleButton handler)
        => BindButton(type, h => h.State == state, handler);

    public void BindRelease(ButtonType type, int state, HandleButton handler)
        => BindRelease(type, h => h.State == state, handler);



    public void BindButton(ButtonType type, InputPred pred, HandleButton handler)
    {
        if (!ButtonHandler.ContainsKey(type)) ButtonHandler.Add(type, new());
        ButtonHandler[type].Add(new() { Func = handler, Pred = pred });
    }

    public void BindRelease(ButtonType type, InputPred pred, HandleButton handler)
    {
        if (!ReleaseHandler.ContainsKey(type)) ReleaseHandler.Add(type, new());
        ReleaseHandler[type].Add(new() { Func = handler, Pred = pred });
    }

    public void BindAxis(AxisType type, int state, HandleAxis handler)
        => BindAxis(type, h => h.State == state, handler);

    public void BindAxis(AxisType type, InputPred pred, HandleAxis handler)
    {
        if (!AxisHandler.ContainsKey(type)) AxisHandler.Add(type, new());
        AxisHandler[type].Add(new() { Func = handler, Pred = pred });
    }

    /// <summary>
    /// A handler whose delegate target is a MonoBehaviour passes only if that component still
    /// exists and its object is active in the hierarchy. Other targets skip that check and go
    /// straight to the predicate. ToList takes a snapshot, so a handler that binds more handlers
    /// during dispatch does not disturb the loop.
    /// </summary>
    List<InputAction<T>> Filter<T>(List<InputAction<T>> handles) where T : Delegate
        => handles.Where(h => (!(h.Func.Target is MonoBehaviour mb) || (mb && mb.gameObject.activeInHierarchy)) && h.Pred(this)).ToList();

    public void OnNavigate(InputValue input) => OnAxis(AxisType.LNav, input);
    public void OnRightNavigate(InputValue input) => OnAxis(AxisType.RNav, input);
    /// <summary>
    /// Each button message sends a press to OnButton and a release to OnRelease, based on
    /// isPressed.
    /// </summary>
    public void OnLB(InputValue value) { if (value.isPressed) OnButton(ButtonType.LB); else OnRelease(ButtonType.LB); }
    public void OnRB(InputValue value) { if (value.isPressed) OnButton(ButtonType.RB); else OnRelease(ButtonType.RB); }
    public void OnLT(InputValue value) { if (value.isPressed) OnButton(ButtonType.LT); else OnRelease(ButtonType.LT); }
    public void OnRT(InputValue value) { if (value.isPressed) OnButton(ButtonType.RT); else OnRelease(ButtonType.RT); }
    public void OnA(InputValue value) { if (value.isPressed) OnButton(ButtonType.A); else OnRelease(ButtonType.A); }
    public void OnB(InputValue value) { if (value.isPressed) OnButton(ButtonType.B); else OnRelease(ButtonType.B); }
    public void OnX(InputValue value) { if (value.isPressed) OnButton(ButtonType.X); else OnRelease(ButtonType.X); }
    public void OnY(InputValue value) { if (value.isPressed) OnButton(ButtonType.Y); else OnRelease(ButtonType.Y); }
    public void OnMenu(InputValue value) { if (value.isPressed) OnButton(ButtonType.Menu); else OnRelease(ButtonType.Menu); }
    public void OnView(InputValue value) { if (value.isPressed) OnButton(ButtonType.View); else OnRelease(ButtonType.View); }
    public void OnESC(InputValue value) { if (value.isPressed) OnButton(ButtonType.ESC); else OnRelease(ButtonType.ESC); }
    public void OnUp(InputValue value) { if (value.isPressed) OnButton(ButtonType.Up); else OnRelease(ButtonType.Up); }
    public void OnRight(InputValue value) { if (value.isPressed) OnButton(ButtonType.Right); else OnRelease(ButtonType.Right); }
    public void OnLeft(InputValue value) { if (value.isPressed) OnButton(ButtonType.Left); else OnRelease(ButtonType.Left); }
    public void OnDown(InputValue value) { if (value.isPressed) OnButton(ButtonType.Down); else OnRelease(ButtonType.Down); }
    public void OnLeftMove(InputValue value) { if (value.isPressed) OnButton(ButtonType.LeftMove); else OnRelease(ButtonType.LeftMove); }
    public void OnRightMove(InputValue value) { if (value.isPressed) OnButton(ButtonType.RightMove); else OnRelease(ButtonType.RightMove); }

    /// <summary>
    /// Set by every button press, not only A, and reset in LateUpdate, so it stays true for the
    /// rest of that frame.
    /// </summary>
    bool PressA;
    public delegate void HandleButton();
    void OnButton(ButtonType type) {
        PressA = true;
        if (!ButtonHandler.ContainsKey(type)) return;
        foreach (var h in Filter(ButtonHandler[type])) h.Func();
    }

    void OnRelease(ButtonType type) {
        if (!ReleaseHandler.ContainsKey(type)) return;
        foreach (var h in Filter(ReleaseHandler[type])) h.Func();
    }

    public delegate void HandleAxis(InputValue value);
    /// <summary>
    /// Passes the raw InputValue through so each handler reads the value type it expects.
    /// </summary>
    void OnAxis(AxisType type, InputValue value) {
        if (!AxisHandler.ContainsKey(type)) return;
        foreach (var h in Filter(AxisHandler[type])) h.Func(value);
    }

    public static bool AnyKey => Input.anyKey;

    string PreScheme = "";
    void Update()
    {
        var input = GetComponent<PlayerInput>();
        // PreScheme starts empty, so the first unblocked Update always counts as a change.
        // Starting on keyboard therefore clears focus and shows the cursor.
        if (PreScheme != input.currentControlScheme && BlockSwap.Count == 0)
        {
            if (input.currentControlScheme == "Gamepad")
            {
                if (FocusStack.Top)
                {
                    FocusStack.Top.GetComponent<UIElement>().TriggerFocus();
                }

                Cursor.visible = false;
            }
            else
            {
                // Going through the Focused setter also clears the EventSystem selection.
                Focused = null;

                Cursor.visible = true;
            }
        }

        if (BlockSwap.Count == 0)
        {
            PreScheme = input.currentControlScheme;
        }

        BlockSwap.Clear();

        //Check input focus
        if (EventSystem.current.currentSelectedGameObject == LastFocus) return;

        // When nothing is selected, LastFocus is reselected unless it is a ConsoleInputField.
        if (!EventSystem.current.currentSelectedGameObject)
        {
            if (!LastFocus || !LastFocus.GetComponent<ConsoleInputField>())
            EventSystem.current.SetSelectedGameObject(LastFocus);
            return;
        }

        // Only objects carrying a FocusHandler may take over focus; any other selection is
        // reverted below.
        if (EventSystem.current.currentSelectedGameObject.GetComponent<FocusHandler>())
        {
            LastFocus = EventSystem.current.currentSelectedGameObject;
            return;
        }

        EventSystem.current.SetSelectedGameObject(LastFocus);
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, which bounds how long PressA stays set.
    /// </summary>
    void LateUpdate()
    {
        PressA = false;
    }
}
