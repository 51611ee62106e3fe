/*
 * Keeps a TextMeshProUGUI label in step with a localization key. Update reassigns Text to Key
 * every frame, rebuilding the I18nString from the current table and the latest parameters set by
 * SetBuildParam.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class I18nTMP : MonoBehaviour
{
    public string Key;

    I18nString Label;

    public string Text
    {
        get
        {
            return Label.Build(Param);
        }

        set
        {
            Key = value;
            Label = new I18nString(Key, I18n.Info.Table);
            GetComponent<TextMeshProUGUI>().text = Label.Build(Param);
        }
    }

    void Awake()
    {
        Text = Key;
    }

    Dictionary<string, string> Param = new();
    public void SetBuildParam(Dictionary<string, string> param)
    {
        Param = param;
    }

    public void Update()
    {
        Text = Key;
    }
}
