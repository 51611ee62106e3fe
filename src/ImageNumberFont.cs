/*
 * Builds a number from child Images, one per character, with digit sprites laid left to right at
 * native width plus Spacing. SetText replaces all earlier images, and SetColor tints both current
 * and later characters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws a number with digit sprites (Digits[0..9]), one Image per character placed left to right
/// at the sprites' own widths.
/// </summary>
public class ImageNumberFont : MonoBehaviour
{
    public List<Sprite> Digits;
    public float Spacing;

    readonly List<Image> Chars = new();
    /// <summary>
    /// Kept so characters made by a later SetText take the last SetColor tint.
    /// </summary>
    Color Color = Color.white;

    public void SetText(string text)
    {
        foreach (var c in Chars)
            Destroy(c.gameObject);
        Chars.Clear();
        float x = 0;
        foreach (var ch in text)
        {
            var obj = new GameObject(ch.ToString(), typeof(RectTransform));
            obj.transform.SetParent(transform, false);
            var image = obj.AddComponent<Image>();
            // Each character must be '0' to '9'; for example, '7' minus '0' picks Digits[7].
            image.sprite = Digits[ch - '0'];
            image.color = Color;
            image.SetNativeSize();
            var rt = obj.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(x, 0);
            // With a 20-pixel-wide sprite and Spacing 2, the next character starts 22 further
            // right.
            x += rt.sizeDelta.x + Spacing;
            Chars.Add(image);
        }
    }

    public void SetColor(Color color)
    {
        Color = color;
        foreach (var c in Chars)
            c.color = color;
    }
}
