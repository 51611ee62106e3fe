/*
 * Plays an ultimate overlay on the Casted entity of a sibling EffectView. It fades in to 75% alpha
 * while shrinking from 3x to 2x scale over 0.3 seconds, holds for 0.6 seconds, then fades out
 * again. Meanwhile Update keeps its flip matching the target and moves it to the mirrored side.
 */
using System.Collections;
using UnityEngine;

public class ChefUltView : MonoBehaviour
{
    private void Start()
    {
        this.StartCoroutine(this.UltRoutine());
    }

    private void Update()
    {
        var view = this.GetComponent<EffectView>();
        this.GetComponent<SpriteRenderer>().flipX = view.Casted.GetComponent<SpriteRenderer>().flipX;
        if (this.GetComponent<SpriteRenderer>().flipX)
        {
            this.transform.localPosition = new Vector2(20, 20);
        }
        else
        {
            this.transform.localPosition = new Vector2(-20, 20);
        }
    }

    private IEnumerator UltRoutine()
    {
        yield return UIAnimations.Ease(0f, 1f, EasingFunction.Ease.EaseOutExpo, 0.3f, (float r) =>
        {
            GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(1, 1, 1, r * 0.75f));
            // Scale is 3 - r, so r running 0 to 1 shrinks it from 3 to 2, and the fade-out's 1 to
            // 0 grows it back to 3.
            this.transform.localScale = new Vector3(3 - r, 3 - r, 3 - r);
        });
        yield return new WaitForSeconds(0.6f);
        yield return UIAnimations.Ease(1f, 0, EasingFunction.Ease.EaseOutExpo, 0.3f, (float r) =>
        {
            GetComponent<SpriteRenderer>().material.SetColor("_Color", new Color(1, 1, 1, r * 0.75f));
            this.transform.localScale = new Vector3(3 - r, 3 - r, 3 - r);
        });
    }
}
