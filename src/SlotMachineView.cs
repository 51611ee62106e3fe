/*
 * An entity view for a slot machine that stores the random result from RandomStateEvent. On
 * SpawnEvent it moves into place and runs the drop, landing and reel animations, then shows the
 * final icon and the two-digit count. The result is read when the reels start, about 0.8 s after
 * spawn, so RandomStateEvent must arrive before then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class SlotMachineView : EntityView
{
    public GameObject Machine;
    public SpriteRenderer Icon;
    public SpriteRenderer Number1;
    public SpriteRenderer Number2;

    public SpriteRenderer ResultIcon;
    public SpriteRenderer ResultTen;
    public SpriteRenderer ResultOne;
	public SfxInfo Audio;

    public List<Sprite> Icons;
    public List<Sprite> Numbers;

    int Type, Count, C1, C2;
    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view, e);

        View.Subscribe<SpawnEvent>(e.Name, OnSpawn);
        view.Subscribe<RandomStateEvent>(e.Name, OnRandom);
		StartCoroutine(Audio.Play(GetComponent<AudioSource>()));
    }

    private void OnRandom(RandomStateEvent e)
    {
		Type = e.Type;
        Count = e.Count;

        // Splits Count into two reel values that sum to it, each under 10. For Count 12 the
        // exclusive range is 3 to 9, so C1 is 3 to 9 and C2 is 9 to 3.
        C1 = Random.Range(Mathf.Max(Count - 9, 0), Mathf.Min(Count, 10));
        C2 = Count - C1;
    }

    private void OnSpawn(SpawnEvent e)
    {
        transform.localPosition = new Vector3(e.Position.x, e.Position.y);
        StartCoroutine(SpawnEffect());
    }

    IEnumerator SpawnEffect()
    {
        // Eases the machine's height from where it is to 10 over 0.3 s.
        yield return UIAnimations.Ease(Machine.transform.localPosition.y, 10, EasingFunction.Ease.EaseInQuint, 0.3f, y =>
        {
            Machine.transform.localPosition = new Vector2(0, y);
        });

        Machine.GetComponent<Animator>().SetTrigger("Landing");
        yield return new WaitForSeconds(0.3f);
        Machine.GetComponent<Animator>().SetTrigger("Slot");

        yield return new WaitForSeconds(0.2f);
        // Reels run for 0.4, 0.8 and 1.2 s, so they stop left to right. The result appears 0.2 s
        // after the last one stops.
        StartCoroutine(RollRoutine(0.4f, Icon, Icons, Type));
        StartCoroutine(RollRoutine(0.8f, Number1, Numbers, C1));
        StartCoroutine(RollRoutine(1.2f, Number2, Numbers, C2));

        yield return new WaitForSeconds(1.4f);
        ResultIcon.sprite = Icons[Type];
        // Shows Count as digits, e.g. 12 becomes 1 and 2, which needs Numbers to hold the ten
        // digits in order.
        ResultTen.sprite = Numbers[Count / 10];
        ResultOne.sprite = Numbers[Count % 10];
    }

    IEnumerator RollRoutine(float time, SpriteRenderer target, List<Sprite> cand, int type)
    {
        // Swaps in a random sprite every 0.02 s, about 20 swaps for 0.4 s, and then settles on the
        // chosen index.
        for (float t = 0; t < time; t += 0.02f)
        {
            target.sprite = cand.RandomSelect();
            yield return new WaitForSeconds(0.02f);
        }
        target.sprite = cand[type];
    }

    protected override void Update()
    {
		var coroutine = transform.GetComponent<SortingGroup>();
        if(coroutine)
    		coroutine.sortingOrder = -(int)transform.localPosition.y;
    }
}
