/*
 * Shows a stack counter that rises with stack events. When the stacks are applied it counts down
 * to zero, and it ignores new stacks until the next respawn.
 */
using System.Collections;
using System.Collections.Generic;
using static EasingFunction;
using UnityEngine;
using UnityEngine.UI;

public class ExorcistView : MonoBehaviour
{
    public Text StackText;
    
    GameView View;
    private int Stack = 0;
    
    private bool IsApplyed = false;
	
    public void Init(GameView view,int id)
    {
        View = view;
        view.Subscribe<RespawnEvent>(id, OnRespawn);
        view.Subscribe<StackEvent>(id, OnStack);
        view.Subscribe<StackApplyEvent>(id, OnStackApply);
        view.Subscribe<StackResetEvent>(id, OnStackReset);
    }

    void OnStack(StackEvent context)
    {
        if (IsApplyed)
        {
            return;
        }

        // The field keeps its value after an apply, so a respawn can clear it.
        Stack ++;
        StackText.text = $"{Stack}";
    }

    void OnStackReset(StackResetEvent context)
    {
        Stack = 0;
        StackText.text = "0";
    }

    void OnRespawn(RespawnEvent context)
    {
        if (IsApplyed)
        {
            Stack = 0;
            IsApplyed = false;
        }

        StackText.text = $"{Stack}";
    }

    void OnStackApply(StackApplyEvent e)
    {
        IsApplyed = true;
        // Duration is in frames. For example, 10 frames at 0.1 s each gives a 1 s countdown.
        float time = e.Duration * View.FrameSec;
        // The countdown changes only the text; Stack itself is cleared on respawn.
        StartCoroutine(UIAnimations.Ease(Stack, 0, Ease.Linear, time, (float r) => {StackText.text = $"{Mathf.RoundToInt(r)}";}));
    }
}
