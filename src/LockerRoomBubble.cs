/*
 * Shows one speech bubble. It wraps the text to a fixed width by measuring it with the label's own
 * font settings, resizes the bubble to fit, fades it in, then types the text one character at a
 * time. When waitReturn is set, it shows a prompt and waits for any key before fading out;
 * otherwise the bubble stays visible until Stop hides it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Text;
using static EasingFunction;
using UnityEngine;
using UnityEngine.UI;

public class LockerRoomBubble : MonoBehaviour
{
    public Text Chat;
    public GameObject Button;

    public float Width = 170;

    public IEnumerator Run(string text, float speed, bool waitReturn)
    {
        Chat.text = "";
        if (Button)
        {
            Button.SetActive(false);
        }

        var words = text.Split(' ');
        var builder = new StringBuilder();

        // Best fit is turned off and size and scale are pinned, so measuring uses the plain font
        // size the label is set to.
        var setting = Chat.GetGenerationSettings(new Vector2(Width, 300));
        setting.resizeTextForBestFit = false;
        setting.resizeTextMinSize = setting.resizeTextMaxSize = setting.fontSize;
        setting.scaleFactor = 1;

        builder.Append(words[0]);
        foreach (var word in words.Skip(1))
        {
            builder.Append(' ');
            builder.Append(word);

            // When adding a word pushes the line past Width - 20 (150 at the default width), the
            // space and word are removed and the word starts a new line. A single word wider than
            // that still sits alone on its line.
            if (Chat.cachedTextGeneratorForLayout.GetPreferredWidth(builder.ToString(), setting) > Width - 20)
            {
                builder.Remove(builder.Length - word.Length - 1, word.Length + 1);
                builder.AppendLine();
                builder.Append(word);
            }
        }

        // 22 and 26 units of padding are added around the measured text.
        var width = Chat.cachedTextGeneratorForLayout.GetPreferredWidth(builder.ToString(), setting) + 22;
        var height = Chat.cachedTextGeneratorForLayout.GetPreferredHeight(builder.ToString(), setting) + 26;
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        text = builder.ToString();
        builder.Clear();

        yield return UIAnimations.Ease(0, 1, Ease.EaseOutExpo, 0.2f,
                                       alpha => { gameObject.GetComponent<CanvasGroup>().alpha = alpha; });

        // speed is the total typing time spread over all characters, line breaks included; for
        // example, speed 1.5 over 30 characters waits 0.05 seconds per character.
        var perText = speed / text.Length;
        for (var i = 0; i < text.Length; i++)
        {
            builder.Append(text[i]);
            Chat.text = builder.ToString();
            yield return new WaitForSeconds(perText);
        }

        yield return new WaitForSeconds(0.2f);
        if (waitReturn)
        {
            Button.SetActive(true);
            while (false == InputHandler.AnyKey)
            {
                yield return null;
            }

            yield return UIAnimations.Ease(1, 0, Ease.EaseOutExpo, 0.2f,
                                           alpha => { gameObject.GetComponent<CanvasGroup>().alpha = alpha; });
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void Stop()
    {
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
    }
}
