/*
 * Lets the player surrender by holding B or a pointer press during a match. Update fills a gauge
 * while held, and releasing resets it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SurrenderUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public MatchHandler Handler;
    public InputHandler Input;
    public Image Gauge;
    bool IsRunning;
    float Pressing;

    void Start()
    {
        // The B bindings act only while the match phase is InMatch; pointer presses have no such
        // check.
        Input.BindButton(ButtonType.B, h => Handler.Phase == MatchPhase.InMatch, Run);
        Input.BindRelease(ButtonType.B, h => Handler.Phase == MatchPhase.InMatch, Stop);
    }

    void OnEnable()
    {
        // Re-enabling the object starts over with an empty gauge.
        IsRunning = false;
        Pressing = 0;
        Gauge.fillAmount = 0;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Run();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Stop();
    }

    public void Run()
    {
        Pressing = 0;
        IsRunning = true;
        GetComponent<UIHover>().Focused = true;
    }

    public void Stop()
    {
        GetComponent<UIHover>().Focused = false;
        IsRunning = false;
        Pressing = 0;
        Gauge.fillAmount = 0;
    }

    void Update()
    {
        if (!IsRunning)
            return;
        Pressing += Time.deltaTime;
        // The gauge is full after one second, but the surrender fires only at 1.5 seconds, so the
        // last half second shows a full gauge.
        float fillAmount = Mathf.Min(1, Pressing);
        Gauge.fillAmount = fillAmount;
        if (Pressing >= 1.5f)
        {
            Pressing = 0;
            Gauge.fillAmount = 0;
            IsRunning = false;
            // The object is hidden before Surrender is called, so it cannot fire twice; OnEnable
            // clears its state when it is shown again.
            gameObject.SetActive(false);
            Handler.Surrender();
        }
    }
}
