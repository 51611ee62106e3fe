/*
 * Makes a champion view look like another champion. It copies the body and effect animator
 * controllers from the prefab named in the spawn data, stores them as the view's defaults, then
 * fades the sprite in through a shader noise threshold.
 */
using System.Collections;
using System.Collections.Generic;
using static EasingFunction;
using UnityEngine;

public class IllusionView : EntityViewComponent
{
    public Config Config;
    public override void Init(GameView view, EntitySpawnData e)
    {
        var view2 = GetComponent<ChampionView>();
        // The spawn data is expected to be IllusionSpawnData, whose InfoName picks the champion to
        // copy.
        var illu = e as IllusionSpawnData;
        var obj = Config.GetEntityViewInfo(illu.InfoName).ViewPrefab;
        var comp = obj.GetComponent<ChampionView>();
        GetComponent<Animator>().runtimeAnimatorController = obj.GetComponent<Animator>().runtimeAnimatorController;
        view2.EffectRunner.runtimeAnimatorController = comp.EffectRunner.runtimeAnimatorController;
        // These must follow the copies above so the defaults hold the borrowed controllers, not
        // the original ones.
        view2.Default = GetComponent<Animator>().runtimeAnimatorController;
        view2.DefaultEffect = view2.EffectRunner.runtimeAnimatorController;
        StartCoroutine(CreateRoutine(0.5f));
    }

    IEnumerator CreateRoutine(float time)
    {
        GetComponent<SpriteRenderer>().material.SetFloat("_NoiseThreshold",0);
        // The threshold rises from 0 to 1 over the given time with an exponential ease-out.
        yield return UIAnimations.Ease(0, 1, Ease.EaseOutExpo, time, (float r) => {
            GetComponent<SpriteRenderer>().material.SetFloat("_NoiseThreshold",r);
        });
        // Pins the threshold at 1 after the ease, whatever its last step wrote.
        GetComponent<SpriteRenderer>().material.SetFloat("_NoiseThreshold",1);
    }
}
