/*
 * Fades a full-screen Image to opaque, then loads a named scene. A new Fadeout stops any running
 * fade, so only the latest request loads its scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiSceneChanger : MonoBehaviour
{
    public Image Fade;

    private IEnumerator PlayingRoutine;

    public void Fadeout(string scene)
    {
        if (PlayingRoutine != null)
        {
            StopCoroutine(PlayingRoutine);
        }

        Fade.gameObject.SetActive(true);
        PlayingRoutine = FadeoutRoutine(scene);
        StartCoroutine(PlayingRoutine);
    }

    private IEnumerator FadeoutRoutine(string scene)
    {
        // Alpha eases from 0 to 1 linearly while the colour is kept, then a half-second hold
        // precedes the load.
        yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.Linear, 0.8f, alpha =>
        {
            Fade.color = new Color(Fade.color.r, Fade.color.g, Fade.color.b, alpha);
        });

        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(scene);
    }
}
