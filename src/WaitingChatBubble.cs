/*
 * Chat bubble that wraps its text to a fixed width, sizes itself to fit, follows a transform on
 * screen and destroys itself after three seconds. Init starts the Run coroutine and stores the
 * target. LateUpdate then moves the bubble to that target every frame until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class WaitingChatBubble : MonoBehaviour
{
    public Text Chat;
    public float Width;
    Transform Follow;

    public IEnumerator Run(string text)
    {
        StringBuilder builder = new StringBuilder();

        // Settings are pinned to the base font size at scale 1, so measured widths do not shift
        // with best-fit resizing or canvas scaling.
        TextGenerationSettings settings = Chat.GetGenerationSettings(new Vector2(Width, 300));
        settings.resizeTextForBestFit = false;
        settings.resizeTextMaxSize = settings.resizeTextMinSize = settings.fontSize;
        settings.scaleFactor = 1;

        foreach (var ch in text)
        {
            builder.Append(ch);
            // Wraps one character at a time: when a new character pushes the text past Width minus
            // 20, it moves to a new line; e.g. with Width 200, a line breaks once it would exceed
            // 180 units.
            if (Chat.cachedTextGeneratorForLayout.GetPreferredWidth(builder.ToString(), settings) > Width - 20)
            {
                builder.Remove(builder.Length - 1, 1);
                builder.AppendLine();
                builder.Append(ch);
            }
        }

        // Adds 22 units of width and 26 of height as padding around the measured text.
        float w = Chat.cachedTextGeneratorForLayout.GetPreferredWidth(builder.ToString(), settings) + 22;
        float h = Chat.cachedTextGeneratorForLayout.GetPreferredHeight(builder.ToString(), settings) + 26;
        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);

        Chat.text = builder.ToString();

        yield return new WaitForSeconds(3);

        Destroy(gameObject);
    }

    public void Init(Transform follow, string text)
    {
        StartCoroutine(Run(text));
        Follow = follow;
    }

    void LateUpdate()
    {
        RectTransform canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        Vector3 delta = new Vector3(Follow.position.x, Follow.position.y);
        // Puts the anchor point 55 units above the followed object before converting to viewport
        // coordinates.
        delta.y += 55;
        Vector2 point = Camera.main.WorldToViewportPoint(delta);
        // Maps viewport 0..1 to canvas units measured from the centre; e.g. point.x 0.75 on an
        // 800-wide canvas gives 600 - 400 = 200.
        Vector2 pos = new Vector2(point.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            point.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);
        GetComponent<RectTransform>().anchoredPosition = pos;

        // Once the followed x reaches 320 minus the bubble width, the bubble is mirrored with
        // scale -1 and Chat gets the same scale; otherwise both return to normal scale.
        if(delta.x >= 320 - GetComponent<RectTransform>().sizeDelta.x)
        {
            Chat.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
            GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            Chat.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
    }
}
