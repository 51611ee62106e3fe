/*
 * Steps a three-position cooldown bar for one kind of champion overlay. Each BaseAttack or Skill
 * action advances a counter through 0, 1 and 2, and eases the bar between 0, half and full
 * CoolWidth over that action's length. Ult greys out the ultimate icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using Syvovan;

public class MatchChampionGunner : MatchChampion {
    private int Index = 0;

    public override void Init(GameView view, int id, ChampionInfo info, string name, bool isMine) {
        base.Init(view, id, info, name, isMine);

        // The base Init has already started its own linear cooldown fill on this component;
        // stopping all coroutines cancels it so the bar starts empty here.
        StopAllCoroutines();
        RectTransform _rect = Cooltime.GetComponent<RectTransform>();
        _rect.sizeDelta = new Vector2(0, _rect.sizeDelta.y);
    }

    private IEnumerator CoolRoutine(float time, float from, float to) {
        float t = 0;
        while (t <= time) {
            t += Time.deltaTime;
            var normalized = Mathf.Min(1, t / time);
            RectTransform _rect = Cooltime.GetComponent<RectTransform>();

            // EaseInExpo keeps the bar near its starting width for most of the action and jumps
            // toward the target at the end.
            var func = EasingFunction.GetEasingFunction(EasingFunction.Ease.EaseInExpo);

            _rect.sizeDelta = new Vector2(CoolWidth * func(from, to, normalized), _rect.sizeDelta.y);
            yield return null;
        }
    }
    protected override void OnAction(ActionEvent context) {
        if (context.Name == "BaseAttack" || context.Name == "Skill") {
            var prev = Index;
            // For example, Index 2 gives prev 2 and Index 0, so the bar eases from 1.0 × CoolWidth
            // back to 0 over the action's length in seconds.
            Index = (Index + 1) % 3;
            StartCoroutine(CoolRoutine(context.Length * View.FrameSec, prev * 0.5f, Index * 0.5f));
        }
        else if (context.Name == "Ult") {
            SetUltOff();
        }
    }
}
