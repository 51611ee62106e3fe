/*
 * Runs an ultimate effect for 1.2 seconds, then destroys itself. Each eased frame, Render pins the
 * effect at a fixed local position and centers the Background shader on the caster's field
 * position. It also gives every active enemy view its own GunnerUltLine from the caster, and
 * passes up to 30 caster-to-enemy angles to the shader.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GunnerUltEffect : EffectView
{
    public GameSetting Setting;
    public SpriteRenderer Background;
    public GameObject LinePrefab;

    private GameView View;
    private Dictionary<GameObject, GameObject> Lines = new Dictionary<GameObject, GameObject>();

    private void Start()
    {
        // Looks up the GameView by object name, so the scene needs an object named GameView.
        this.View = GameObject.Find("GameView").GetComponent<GameView>();
        this.StartCoroutine(this.UltRoutine());
    }

    private IEnumerator UltRoutine()
    {
        yield return UIAnimations.Ease(0f, 1f, EasingFunction.Ease.EaseOutExpo, 1.2f, this.Render);
        Destroy(this.gameObject);
    }

    private void Render(float ratio)
    {
        var caster = this.Caster.GetComponent<ChampionView>();
        this.transform.localPosition = new Vector3(269, 116, 0);
        var views = View.GetViewByTeam((caster.Info as TargetableSpawnData).Team.Enemy()).Where(e => e.activeSelf).ToList();
        // Maps field position to a shader-space offset from the field center, one unit per 1024.
        // Example: x 768 on a 1024-wide field gives +0.25.
        var offsetX = (caster.GamePosition.x - Setting.Width * 0.5f) / 1024f;
        var offsetY = (caster.GamePosition.y - Setting.Height * 0.5f) / 1024f;
        this.Background.material.SetVector("_Center", new Vector4(0.5f + offsetX, 0.527f + offsetY, 0, 0));
        List<float> angles = new List<float>();
        
        foreach (var target in views)
        {
            // A line is created when the target has none or its line object has been destroyed,
            // and the dead entry is replaced.
            if (!this.Lines.ContainsKey(target) || !this.Lines[target])
            {
                var line = GameObject.Instantiate(this.LinePrefab);
                line.GetComponent<GunnerUltLine>().From = this.Caster;
                line.GetComponent<GunnerUltLine>().Target = target;
                line.transform.SetParent(this.transform, false);
                line.transform.localPosition = Vector3.zero;
                if (this.Lines.ContainsKey(target))
                {
                    this.Lines[target] = line;
                }
                else
                {
                    this.Lines.Add(target, line);
                }
            }
        }

        // Only the first 30 targets feed the shader's angle array.
        foreach (var target in views.Take(30))
        {
            var diff = target.transform.position - caster.transform.position;
            angles.Add(Mathf.Atan2(diff.y, diff.x));
        }

        // The array is only set when non-empty, while _AngleCount is always updated.
        if (angles.Count > 0)
        {
            this.Background.material.SetFloatArray("_Angles", angles);
        }

        this.Background.material.SetInt("_AngleCount", angles.Count);
        // As ratio runs from 0 to 1, the size goes from 0.03 to 0.02 and the angle length from 0.1
        // to 0.
        this.Background.material.SetFloat("_Size", 0.03f - ratio * 0.01f);
        this.Background.material.SetFloat("_AngleLen", 0.1f - ratio * 0.1f);
    }
}
