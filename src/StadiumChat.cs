/*
 * Produces a short-lived chat bubble above the stadium. Init picks a random line from a localized
 * array and fills its team, coach, athlete and champion placeholders from random data, then shows
 * it at a random spot. PlayChat word-wraps the text to a fixed width, sizes the bubble to fit, and
 * starts a coroutine that fades in, types the text one character at a time, holds, fades out and
 * destroys the bubble.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class StadiumChat : MonoBehaviour
{
    public int XOff;
    public RangeInfo YGen;
    public Text Chat;
    public float Duration = 0.5f;
    public float Width = 140;

    public void Init(List<TeamInfo> teams, string key)
    {
        var arraySize = I18n.Info.Table.GetSize(key);
        var index = UnityEngine.Random.Range(0, arraySize);
        var today = Store.Global.Get<TodayData>(0);
        var team = teams.RandomSelect(default(UnityRandom));
        var athlete = team.Athletes.Where(a => a.Belong == AthleteBelong.FirstTeam).ToList().RandomSelect(default(UnityRandom));
        // An athlete with no experience entries falls back to the swordman champion.
        var champName = athlete.GetExps().Count == 0 ? "swordman" : athlete.GetExps().RandomSelect(default(UnityRandom)).Name;
        var str = new I18nString($"{key}[{index}]", I18n.Info.Table, false);
        var r = str.Build(new Dictionary<string, string>
        {
            { "team", team.Name },
            { "name", today.CoachName },
            { "athlete", athlete.Name },
            { "champion", $"champion.{champName.ToEnLower()}" },
        });

        PlayChat(r);

        // Runs after PlayChat has sized the bubble, so the bubble fits inside 641 units with XOff
        // margins, e.g. width 140 and XOff 10 give an x from 10 to 491.
        var targetX = UnityEngine.Random.Range(XOff, 641 - GetComponent<RectTransform>().sizeDelta.x - XOff);
        var targetY = YGen.RandomInt();
        GetComponent<RectTransform>().anchoredPosition = new Vector2(targetX, targetY);
    }

    public void PlayChat(string text)
    {
        var splited = text.Split(' ');
        var builder = new StringBuilder();

        var tgs = Chat.GetGenerationSettings(new Vector2(Width, 300));

        // Fixes the font size and scale so measured widths do not change with best-fit or canvas
        // scaling.
        tgs.resizeTextForBestFit = false;
        tgs.resizeTextMinSize = tgs.resizeTextMaxSize = tgs.fontSize;
        tgs.scaleFactor = 1f;

        builder.Append(splited[0]);
        // Greedy wrap: each word is tried on the current line, and if the line would exceed Width
        // minus 20 the word and its space are removed and the word starts a new line; a single
        // word that is too long still stays on its own line.
        foreach (var s in splited.Skip(1))
        {
            builder.Append(' ');
            builder.Append(s);

            if (Chat.cachedTextGeneratorForLayout.GetPreferredWidth(builder.ToString(), tgs) > Width - 20)
            {
                builder.Remove(builder.Length - s.Length - 1, s.Length + 1);
                builder.AppendLine();
                builder.Append(s);
            }
        }

        // Pads the measured text by 22 horizontally and 16 vertically for the bubble frame.
        var w = Chat.cachedTextGeneratorForLayout.GetPreferredWidth(builder.ToString(), tgs) + 22;
        var h = Chat.cachedTextGeneratorForLayout.GetPreferredHeight(builder.ToString(), tgs) + 16;

        GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);

        StartCoroutine(RunChat(builder.ToString()));
    }

    IEnumerator RunChat(string text)
    {
        var builder = new StringBuilder();

        yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.EaseOutExpo, 0.4f,
                            (alpha) => GetComponent<CanvasGroup>().alpha = alpha);

        // Spreads Duration over all characters, newlines included, so 0.5 seconds over 50
        // characters waits 0.01 seconds per character, and each wait lasts at least one frame.
        var perText = Duration / text.Length;
        for (var i = 0; i < text.Length; i++)
        {
            builder.Append(text[i]);
            Chat.text = builder.ToString();
            yield return new WaitForSeconds(perText);
        }

        yield return new WaitForSeconds(1.0f);

        yield return UIAnimations.Ease(1, 0, EasingFunction.Ease.EaseOutExpo, 0.4f,
                    (alpha) => GetComponent<CanvasGroup>().alpha = alpha);

        // The bubble removes itself after fading out, so each Init or PlayChat call uses its
        // object only once.
        Destroy(gameObject);
    }
}
