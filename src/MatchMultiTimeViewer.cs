/*
 * Rewrites a time label every frame from the handler's MultiTime. A localised label gets it as the
 * "time" build parameter, and a plain Text gets it with a fixed prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchMultiTimeViewer : MonoBehaviour {
    public MatchHandler Handler;

    public Text TimeLabel;

    public void Update() {
        if (TimeLabel is I18nLabel label)
        {
            label.SetBuildParam(new Dictionary<string, string>
            {
                { "time", string.Format("{0}", Handler.MultiTime) },
            });
        }
        else
        {
            TimeLabel.text = string.Format(": {0}", Handler.MultiTime);
        }
    }
}
