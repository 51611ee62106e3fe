/*
 * One entry in the champion list. Init stores the owning ChampInfoUI and the champion, then shows
 * the face at native size with per-champion offsets, the name and the category. Click asks
 * ChampInfoUI to open the detail popup for that champion.
 */
using UnityEngine;
using UnityEngine.UI;
using Ver2;

namespace Ver2
{
public class ChampInfoSlot : MonoBehaviour
{
	public Config Config;
	public Image Face;
	public I18nLabel Name;
	public I18nLabel Category;

	ChampInfoUI UI;
	ChampionInfo Info;

	public void Init(ChampInfoUI ui, ChampionInfo champ)
	{
		UI = ui;
		Info = champ;

		Face.sprite = Config.GetEntityViewInfo(champ.Name).Face;
		Face.SetNativeSize();
		if (Info.Name == "Ogre")
		{
			Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 4);
		}
		else if (Info.Name == "Werewolf")
		{
			Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(-3, -8);
		}
		else
		{
			Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -8);
		}
		Name.text = champ.NameKey;
		Category.text = champ.Category.ToKey();
	}

	public void Click()
	{
		UI.OpenDetail(Info);
	}
}
}
