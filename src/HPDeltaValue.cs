/*
 * Floats a number for one HP change: damage hops sideways and falls, colored by its kind, while
 * healing drifts upward in green, and each removes itself after Duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HPDeltaValue : MonoBehaviour
{
    public Text Value;
    public float Duration;

    public void Init(int value, Vector2 position, bool poison, bool ignoreDefence)
    {
        // Scales the raw value down by ten with integer division toward zero but never to zero:
        // -35 becomes -3, -5 becomes -1, while 0 and 5 become 1, so zero shows as a heal.
        if (value < 0)
            value = Mathf.Min(-1, value / 10);
        else
            value = Mathf.Max(1, value / 10);
        GetComponent<RectTransform>().anchoredPosition = position;
        if (value < 0)
            StartCoroutine(DamageRoutine(-value, DamageColor(poison, ignoreDefence)));
        else
            StartCoroutine(HealRoutine(value));
    }
    /// <summary>
    /// Poison takes precedence over ignoreDefence when both are set.
    /// </summary>
    private Color DamageColor(bool poison, bool ignoreDefence)
    {
        if (poison)
            return new Color32(255, 79, 234, 255);
        else if (ignoreDefence)
            return new Color(255, 255, 255, 255);
        else
            return new Color32(255, 64, 64, 255);
    }
    private IEnumerator DamageRoutine(int hp, Color c)
    {
        Value.color = c;
        Value.text = hp.ToString();
        float now = 0;
        Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
        pos.y -= 10;
        float xSpeed = 8;
        float ySpeed = 0;
        // yForce starts at 500 and falls 6000 per second, so ySpeed grows for about 0.08 s, then
        // shrinks and turns negative: the number rises briefly, then drops.
        float yForce = 500;
        float yGravity = -6000;
        while (now < Duration)
        {
            now += Time.deltaTime;
            pos.x += Time.deltaTime * xSpeed;
            ySpeed += Time.deltaTime * yForce;
            yForce += Time.deltaTime * yGravity;
            pos.y += Time.deltaTime * ySpeed;
            GetComponent<RectTransform>().anchoredPosition = pos;
            yield return null;
        }
        Destroy(gameObject);
    }
    private IEnumerator HealRoutine(int hp)
    {
        Value.text = hp.ToString();
        Value.color = new Color32(64, 255, 64, 255);
        float now = 0;
        Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
        pos.y -= 10;
        pos.x -= 10;
        float ySpeed = 10;
        while (now < Duration)
        {
            now += Time.deltaTime;
            pos.y += Time.deltaTime * ySpeed;
            GetComponent<RectTransform>().anchoredPosition = pos;
            yield return null;
        }
        Destroy(gameObject);
    }
}
