/*
 * Draws a vertical connector between two hovered athlete slots to show a swap. It hides itself
 * unless two different slots are present. Otherwise it puts the indicator at the midpoint and
 * stretches the upper and lower segments to fill the space on each side of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwapLine : MonoBehaviour
{
    public RectTransform Up;
    public RectTransform Down;
    public RectTransform Indicator;

    public void Render(MatchAthleteSlot hover1, MatchAthleteSlot hover2)
    {
        // Unity's bool test on objects treats destroyed slots as missing too, so the line hides
        // instead of reading them.
        if (hover1 == hover2 || !hover1 || !hover2)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        var rt1 = hover1.GetComponent<RectTransform>();
        var rt2 = hover2.GetComponent<RectTransform>();

        // Both positions are lowered by half the first slot's height, so both slots are taken to
        // be the same size.
        var h = rt1.rect.height * 0.5f;
        var up = Mathf.Max(rt1.anchoredPosition.y, rt2.anchoredPosition.y) - h;
        var down = Mathf.Min(rt1.anchoredPosition.y, rt2.anchoredPosition.y) - h;

        // Each segment gets half of the gap left after the indicator and 10 units. With up 100,
        // down -100 and a 20-unit indicator, each is 85 tall.
        var lineHeight = (up - down - Indicator.rect.height - 10f) * 0.5f;
        Indicator.anchoredPosition = new Vector2(Indicator.anchoredPosition.x, (up + down) * 0.5f);

        Up.anchoredPosition = new Vector2(Up.anchoredPosition.x, up);
        Up.sizeDelta = new Vector2(Up.sizeDelta.x, lineHeight);

        Down.anchoredPosition = new Vector2(Down.anchoredPosition.x, down);
        Down.sizeDelta = new Vector2(Down.sizeDelta.x, lineHeight);
    }
}
