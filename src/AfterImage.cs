/*
 * Fades this object's sprite from StartAlpha, given on a 0 to 255 scale, down to zero over
 * Duration seconds with ease-out, keeping RGB white, then destroys the object.
 */
using UnityEngine;

public class AfterImage : MonoBehaviour
{
    public float Duration;
    public float StartAlpha;

    public void Start()
    {
        StartCoroutine(this.Routine());
    }

    private System.Collections.IEnumerator Routine()
    {
        yield return UIAnimations.Ease(StartAlpha / 255f, 0, EasingFunction.Ease.EaseOutExpo, Duration, (float a) =>
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, a);
        });
        Destroy(this.gameObject);
    }
}
