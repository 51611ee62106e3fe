/*
 * Builds one chat line from a random nickname in a random configured color plus the message in
 * dark grey, then resizes its own rect to fit the wrapped text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StreamingChat : MonoBehaviour
{
	public Syvovan.UI.UILayoutConfig Layout;
	public StreamingConfig Config;

	public void Init(string chat)
	{
		string nickColorHex = ColorUtility.ToHtmlStringRGB(Config.NickColors.RandomSelect(new UnityRandom()));
		string nick = Config.RandomNick;
		string desColorHex = ColorUtility.ToHtmlStringRGB(Layout.GetColor("DarkGrey"));
		string text = $"<color=#{nickColorHex}>{nick} :</color> <color=#{desColorHex}>{chat}</color>";
		GetComponent<Text>().text = text;

		// 크기 조정
		float width = GetComponent<RectTransform>().sizeDelta.x;
		// Height is measured at the current width inside a box 300 units tall, with best-fit off
		// and scale 1. This makes the measured height use the fixed font size rather than a shrunk
		// one.
		TextGenerationSettings settings = GetComponent<Text>().GetGenerationSettings(new Vector2(width, 300));
		settings.resizeTextForBestFit = false;
		settings.resizeTextMinSize = settings.resizeTextMaxSize = settings.fontSize;
		settings.scaleFactor = 1.0f;
		float height = GetComponent<Text>().cachedTextGeneratorForLayout.GetPreferredHeight(text, settings);
		GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
	}
}
