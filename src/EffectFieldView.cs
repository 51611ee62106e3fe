/*
 * Shows an area effect whose particle radius and shader size grow to the range carried in the
 * spawn data. It also plays a sound and passes flags to every Animator on the object and its
 * children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static EasingFunction;

public class EffectFieldView : EntityView
{
    public ParticleSystem Particle;
    public float Delay;
    public float ParticleOff;
    public SfxInfo Audio;

    public override void Init(GameView view, EntitySpawnData e)
    {
        // The spawn data is expected to be an EffectFieldSpawnData, which carries the range.
        var range = (e as EffectFieldSpawnData).Range;

        if (Particle.gameObject.activeInHierarchy)
        {
            var shape = Particle.shape;
            // ParticleOff shrinks the emission radius below the field's edge.
            shape.radius = range-ParticleOff;
            StartCoroutine(EaseRoutine(range));
        }
        if (GetComponent<AudioSource>())
        {
            StartCoroutine(Audio.Play(GetComponent<AudioSource>()));
        }
        base.Init(view,e);
        view.Subscribe<SpawnEvent>(e.Name, OnSpawn);
        view.Subscribe<FlagEvent>(e.Name, OnFlag);
        
    }
    IEnumerator EaseRoutine(float range)
    {
        yield return new WaitForSeconds(Delay);
        var outline = GetComponent<SpriteRenderer>().material.GetFloat("_OutlineSize");
        // Grows _Size from 0 to the range over 0.3 s. The outline grows with it but is capped at
        // the value the material started with.
        yield return UIAnimations.Ease(0, range, Ease.EaseOutQuad,0.3f,(float r) => {
            GetComponent<SpriteRenderer>().material.SetFloat("_Size",r);
            GetComponent<SpriteRenderer>().material.SetFloat("_OutlineSize",Mathf.Min(r,outline));
        });
    }

    void OnFlag(FlagEvent e)
    {
        var renderer =GetComponentsInChildren<Animator>();
        foreach (var r in renderer)
        {

            // The flag is set to true whatever the event's Value is.
            r.SetBool(e.Flag,true);
        }
    }

    void OnSpawn(SpawnEvent e)
    {
        transform.localPosition = new Vector3(e.Position.x, e.Position.y, 0);
    }

    /// <summary>
    /// The empty override stops the base class from re-sorting this sprite by height each frame.
    /// </summary>
    protected override void Update()
    {
    }
}
