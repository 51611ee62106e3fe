/*
 * Tracks a jiangshi's two revivals, a counter starting at 2. Each revive blinks the sprite out for
 * 0.4 s and changes its scale or animator. The ult doubles the size and swaps in the ult
 * controller. A respawn restores scale, counter and default controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JiangshiView : EntityViewComponent
{
    public RuntimeAnimatorController Ult;
    public RuntimeAnimatorController Mini;
    public RuntimeAnimatorController Default;

    /// <summary>
    /// Revivals left.
    /// </summary>
    private int Stack = 2;
    
    
    public override void Init(GameView view, EntitySpawnData e)
    {
        Stack = 2;
        view.Subscribe<JiangshiUltEvent>(e.Name, OnUlt);
        view.Subscribe<JiangshiReviveEvent>(e.Name, OnRevive);
        view.Subscribe<RespawnEvent>(e.Name, OnRespawn);
    }

    void OnRespawn(RespawnEvent context)
    {
        this.transform.localScale = new Vector3(1,1,1);
        Stack = 2;
        GetComponent<Animator>().runtimeAnimatorController = this.Default;
    }
    void OnRevive(JiangshiReviveEvent context)
    {
        StartCoroutine(ReviveRoutine());
    }

    void OnUlt(JiangshiUltEvent context)
    {
        StartCoroutine(UltRoutine());
    }

    IEnumerator ReviveRoutine()
    {
        Stack--;
        yield return new WaitForSeconds(0.1f);
        // Alpha 0 hides the sprite until the second wait ends.
        GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(1,1,1,0));
        // The first revive (2→1) undoes the ult's doubled scale. The second (1→0) switches to the
        // Mini controller. Later revives, with the counter below zero, only blink.
        if (Stack == 1)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (Stack == 0)
        {
            GetComponent<Animator>().runtimeAnimatorController = this.Mini;
        
        }

        yield return new WaitForSeconds(0.4f);
        GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(1,1,1,1));


    }

    IEnumerator UltRoutine()
    {
        yield return new WaitForSeconds(0.2f);
        // Scale is doubled 0.2 s in, and the controller changes 0.15 s after that.
        transform.localScale = new Vector3(2, 2, 2);
        yield return new WaitForSeconds(0.15f);
        GetComponent<Animator>().runtimeAnimatorController = this.Ult;
    }
}
