/*
 * Ban-pick time option row where button i stands for i times 10. The label, the stored BanpickTime
 * and the hover text all use that value, so the third button means 20.
 */
using System.Collections.Generic;
using Ver2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Syvovan.UI;
using SFB;

public class NewGamePlusBanpick : NewGamePlusOptions {
    protected override void OnInit(int idx, GameObject button) {
        var label = button.transform.Find("Text").GetComponent<I18nLabel>();
        var param = new Dictionary<string, string>();
        param.Add("time", $"{idx * 10}");
        label.SetBuildParam(param);
    }

    protected override void OnSelect(int idx) {
        Panel.Data.BanpickTime = idx * 10;
    }

    protected override string OnHover(int idx) {
        // Index 0, time zero, gets its own description instead of the one built with a time
        // parameter.
        if (idx == 0) return I18n.Info.Table.Get("game_plus.time.empty.contents");
        var label = new I18nString("game_plus.time.contents", I18n.Info.Table);
        var param = new Dictionary<string, string>();
        param.Add("time", $"{idx * 10}");
        return label.Build(param);
    }
}
