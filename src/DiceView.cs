/*
 * Shows a dice roll over a champion. On a RandomStateEvent it starts following the caster's view,
 * flickers random faces, then shows the face for Count. On a DeathEvent it hides the face and
 * plays the End animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiceView : EntityView
{
    public int ID;
    public List<Sprite> Value;
    public GameObject Image;
    public Animator Back;
    public GameObject Trace;

    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view, e);
        view.Subscribe<RandomStateEvent>(e.Name, this.OnRandom);
        view.Subscribe<DeathEvent>(e.Name, this.OnEnd);
    }

    private void OnRandom(RandomStateEvent e)
    {
        Trace = View.GetChampionView(e.Caster);
        StartCoroutine(RunDiceRoutine(e.Count));
    }

    /// <summary>
    /// Replaces the base Update with a no-op; following the champion happens in LateUpdate instead.
    /// </summary>
    protected override void Update() { }

    public void LateUpdate()
    {
        if (!Trace)
        {
            return;
        }
        this.transform.position = Trace.transform.position;
    }

    public IEnumerator RunDiceRoutine(int count)
    {
        // Five random faces 0.04 seconds apart give about 0.2 seconds of flicker.
        for (var i = 0; i < 5; i++)
        {
            this.Image.GetComponent<SpriteRenderer>().sprite = Value.RandomSelect(default(UnityRandom));
            yield return new WaitForSeconds(0.04f);
        }

        this.Back.SetTrigger("Result");
        // Count is 1-based: a roll of 1 shows Value[0].
        this.Image.GetComponent<SpriteRenderer>().sprite = this.Value[count - 1];
    }

    private void OnEnd(DeathEvent e)
    {
        this.Image.GetComponent<SpriteRenderer>().enabled = false;
        this.Back.SetTrigger("End");
    }
}
