/*
 * Colors a chat line from named layout colors, and resizes its height to fit the text at the
 * current width.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan;
using Syvovan.UI;

public class LobbyChat : MonoBehaviour
{
  public UILayoutConfig Layout;
  
  public void SetInfoColor()
  {
    GetComponent<Text>().color = Layout.GetColor("LightGrey");
  }
  
  public void SetMyChatColor()
  {
    GetComponent<Text>().color = Layout.GetColor("MainSelectedYellow");
  }
  
  public void SetOtherChatColor()
  {
    GetComponent<Text>().color = Layout.GetColor("White");
  }
  
  /// <summary>
  /// Measures with best-fit off, the font size fixed and scale 1, so the height follows the text
  /// alone.
  /// </summary>
  public void InitSize()
  {
    float width = GetComponent<RectTransform>().sizeDelta.x;
    TextGenerationSettings settings = GetComponent<Text>().GetGenerationSettings(new Vector2(width, 300));
    settings.resizeTextForBestFit = false;
    settings.resizeTextMinSize = settings.resizeTextMaxSize = settings.fontSize;
    settings.scaleFactor = 1;
    string text = GetComponent<Text>().text;
    float height = GetComponent<Text>().cachedTextGeneratorForLayout.GetPreferredHeight(
      text, settings);
    GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
  }
}
