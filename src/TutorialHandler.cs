/*
 * Shows one-off tutorial overlays between match steps. Each step method passes a continuation and
 * its unmask and panel objects to RunTutorial. RunTutorial calls the continuation at once when
 * today's data marks the tutorial as played. Otherwise a coroutine shows the overlay after half a
 * second. Pressing A then hides every overlay and, half a second later, runs the stored
 * continuation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHandler : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class sets the flag; it is read on each RunTutorial call.
    /// </summary>
    bool IsDone => Store.Global.Get<TodayData>().IsPlayTutorial;

    public InputHandler Input;

    public GameObject Tutorial;

    // 정보 확인 (End Game)
    public GameObject InfoUnmask;
    public GameObject InfoPanel;

    // 출전 선수 선택
    public GameObject SelectUnmask;
    public GameObject SelectPanel;

    // 밴픽 메시지
    public GameObject BanpickUnmask;
    public GameObject BanpickPanel;

    // 밴
    public GameObject BanUnmask;
    public GameObject BanPanel;
    
    // 픽
    public GameObject PickUnmask;
    public GameObject PickPanel;

    // 스왑
    public GameObject BlueSwapUnmask;
    public GameObject RedSwapUnmask;
    public GameObject SwapPanel;

    // 경기
    public GameObject GameUnmask;
    public GameObject GamePanel;

    /// <summary>
    /// True only while an overlay is fully shown; it gates the A binding, so presses during either
    /// delay do nothing.
    /// </summary>
    bool EndTutorial;

    public void Start()
    {
        Input.BindButton(ButtonType.A, h => EndTutorial, ProcessTutorial);
    }

    /// <summary>
    /// Holds a single pending continuation; a second RunTutorial before A is pressed replaces it.
    /// </summary>
    Callback After;

    void RunTutorial(Callback callback, GameObject unmask, GameObject panel)
    {
        if (IsDone)
        {
            callback();
            return;
        }
        After = callback;
        StartCoroutine(TutorialRoutine(unmask, panel));        
        
    }

    public void AfterIntro(Callback callback)
    {
        RunTutorial(callback, InfoUnmask, InfoPanel);
    }
    public void Select(Callback callback)
    {
        RunTutorial(callback, SelectUnmask, SelectPanel);
    }
    public void Banpick(Callback callback)
    {
        RunTutorial(callback, BanpickUnmask, BanpickPanel);
    }
    public void Ban(Callback callback)
    {
        RunTutorial(callback, BanUnmask, BanPanel);
    }
    public void Pick(Callback callback)
    {
        RunTutorial(callback, PickUnmask, PickPanel);
    }
    public void Swap(bool isBlue, Callback callback)
    {
        // Blue and red sides use different unmask objects but share one panel.
        RunTutorial(callback, isBlue ? BlueSwapUnmask : RedSwapUnmask, SwapPanel);
    }
    public void Game(Callback callback)
    {
        RunTutorial(callback, GameUnmask, GamePanel);
    }

    IEnumerator TutorialRoutine(GameObject unmask, GameObject panel)
    {
        EndTutorial = false;

        yield return new WaitForSeconds(0.5f);

        Tutorial.SetActive(true);
        
        unmask.SetActive(true);
        panel.SetActive(true);        

        EndTutorial = true;
    }

    public void ProcessTutorial()
    {
        StartCoroutine(ProcessRoutine());
    }

    /// <summary>
    /// Hides the root and every unmask and panel, whichever step was shown.
    /// </summary>
    void OffAll()
    {
        Tutorial.SetActive(false);
        InfoUnmask.SetActive(false);
        InfoPanel.SetActive(false);        
        SelectUnmask.SetActive(false);
        SelectPanel.SetActive(false);        
        BanpickUnmask.SetActive(false);
        BanpickPanel.SetActive(false);
        BanUnmask.SetActive(false);
        BanPanel.SetActive(false);
        PickUnmask.SetActive(false);
        PickPanel.SetActive(false);
        BlueSwapUnmask.SetActive(false);
        RedSwapUnmask.SetActive(false);
        SwapPanel.SetActive(false);
        GameUnmask.SetActive(false);
        GamePanel.SetActive(false);
    }

    IEnumerator ProcessRoutine()
    {
        // Cleared first so further A presses cannot start a second routine that would run After
        // twice.
        EndTutorial = false;

        OffAll();

        yield return new WaitForSeconds(0.5f);

        After();
    }

    public delegate void Callback();
}
