using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A Text whose assigned text is an i18n key; the shown string is built from the current
/// language table and the build parameters.
/// </summary>
public class I18nLabel : Text
{
    public string Key;

    Dictionary<string, string> Param = new();

    public override string text
    {
        get { return base.text; }
        set
        {
            Key = value;
            Refresh();
        }
    }

    void Awake()
    {
        if (!string.IsNullOrEmpty(Key))
            Refresh();
    }

    /// <summary>
    /// Stored by reference and rebuilt at once, so the label shows the new values.
    /// </summary>
    public void SetBuildParam(Dictionary<string, string> param)
    {
        Param = param;
        Refresh();
    }

    /// <summary>
    /// Rebinds the key to the current language table, e.g. after a language change.
    /// </summary>
    public void Refresh()
    {
        if (string.IsNullOrEmpty(Key))
        {
            base.text = "";
            return;
        }
        base.text = new I18nString(Key, I18n.Info?.Table).Build(Param);
    }
}
