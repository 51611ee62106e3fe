using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll helpers for lists driven by a pad: y is the distance the content is scrolled down from
/// its top, so 0 shows the first item.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ConsoleScroll : MonoBehaviour
{
    // Stick scrolling, in content units per second.
    public float Speed = 400;

    public void MoveDown() => SetY(GetComponent<ScrollRect>().content.anchoredPosition.y + Speed * Time.deltaTime);

    public void MoveUp() => SetY(GetComponent<ScrollRect>().content.anchoredPosition.y - Speed * Time.deltaTime);

    public void SetY(float y) => SetY(GetComponent<ScrollRect>(), y);

    public void AdjustY(float top, float bottom) => AdjustY(GetComponent<ScrollRect>(), top, bottom);

    public void MoveToEnd() => MoveToEnd(GetComponent<ScrollRect>());

    static float ViewHeight(ScrollRect scroll) => scroll.GetComponent<RectTransform>().rect.height;

    static float MaxY(ScrollRect scroll) => Mathf.Max(0, scroll.content.rect.height - ViewHeight(scroll));

    public static void SetY(ScrollRect scroll, float y)
    {
        var content = scroll.content;
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, Mathf.Clamp(y, 0, MaxY(scroll)));
    }

    /// <summary>
    /// Scrolls the least amount that shows the span from top to bottom (content distances from its
    /// top); a span already in view does not move the list.
    /// </summary>
    public static void AdjustY(ScrollRect scroll, float top, float bottom)
    {
        var y = scroll.content.anchoredPosition.y;
        var view = ViewHeight(scroll);
        if (top < y)
            SetY(scroll, top);
        else if (bottom > y + view)
            SetY(scroll, bottom - view);
    }

    public static void MoveToEnd(ScrollRect scroll)
    {
        SetY(scroll, MaxY(scroll));
    }
}
