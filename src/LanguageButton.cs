/*
 * Cycles the UI language through a fixed list of codes, saves the choice in prefs, and refreshes
 * every translated label and text resizer in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    List<string> Langs = new List<string>() { "en", "ko", "zh-Hant", "zh-Hans", "ru", "ja", "de" };

    public I18nLabel Option;

    private int index;

    public void Start()
    {
        // The label key is built as setting.lang_type. plus the stored code.
        index = Langs.IndexOf(FileHandler.GetPrefsString("Language", "en"));
        Option.text = "setting.lang_type." + Langs[index];
    }

    public void Left()
    {
        // Adding Count before the modulo makes Left wrap from index 0 to 6, the last code.
        index = (index + Langs.Count - 1) % Langs.Count;
        ChangeLang();
    }

    public void Right()
    {
        index = (index + 1) % Langs.Count;
        ChangeLang();
    }

    private void ChangeLang()
    {
        FileHandler.SetPrefsString("Language", Langs[index]);
        Option.text = "setting.lang_type." + Langs[index];

        //I18n 변경
        List<GameObject> rootObjects = new List<GameObject>();
        UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(rootObjects);

        for (int i = 0; i < rootObjects.Count; ++i)
        {
            // Inactive children are included, so hidden panels already show the new language when
            // they open.
            var i18nLabels = rootObjects[i].GetComponentsInChildren<I18nLabel>(true);
            var resizers = rootObjects[i].GetComponentsInChildren<Ver2.TextResizer>(true);

            foreach (var label in i18nLabels)
            {
                label.Refresh();
            }
            foreach (var label in resizers)
            {
                label.Resize();
            }
        }
    }
}
