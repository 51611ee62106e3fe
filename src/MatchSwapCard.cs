/*
 * Shows a champion's category, name and face, looked up by key in Config, and slides the card
 * horizontally to ViewX or HideX with a 0.6 second ease-out.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchSwapCard : MonoBehaviour
{
    public Config Config;

    public I18nLabel Category;
    public I18nLabel Name;
    public Image Face;

    public int ViewX;
    public int HideX;

    bool ViewState;

    public bool IsView()
    {
        return ViewState;
    }

    public void Init(string champ)
    {
        var info = Config.GetEntityInfo<ChampionInfo>(champ);
        var model = Config.GetEntityViewInfo(champ);

        Category.text = info.Category.ToKey();
        Name.text = info.NameKey;
        Face.sprite = model.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
    }

    public void View()
    {
        // Nothing happens on an inactive object, since Unity cannot start coroutines there, and
        // ViewState keeps its old value.
        if (!this.gameObject.activeInHierarchy)
            return;

        var rt = GetComponent<RectTransform>();

        StartCoroutine(MoveRoutine(rt.anchoredPosition.x, ViewX));
        // ViewState turns true as soon as the slide starts, not when it ends.
        ViewState = true;
    }

    public void Hide()
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        var rt = GetComponent<RectTransform>();

        StartCoroutine(MoveRoutine(rt.anchoredPosition.x, HideX));
        ViewState = false;
    }

    System.Collections.IEnumerator MoveRoutine(float from, float to)
    {
        var rt = GetComponent<RectTransform>();

        yield return UIAnimations.Ease(from, to, EasingFunction.Ease.EaseOutExpo, 0.6f, x => rt.anchoredPosition = new(x, rt.anchoredPosition.y));
    }
}
