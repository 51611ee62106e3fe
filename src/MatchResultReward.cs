/*
 * Counts up the gold and material rewards from the player's last payout as ticking numbers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MatchResultReward : MonoBehaviour
{
    public Text Gold;
    public List<Text> Materials;
    
    public void Run()
    {
        var keep = Store.Global.Get<KeepData>(NetworkHandler.PlayerIndex);

        StartCoroutine(RunAni(Gold, keep.LastGetGold, 0.5f, 0.8f, ""));

        // Exactly four material slots are used, so both Materials and LastGetMaterials need at
        // least four entries.
        for(int i = 0; i < 4; i++)
            StartCoroutine(RunAni(Materials[i], keep.LastGetMaterials[i], 0.5f, 0.8f, "x"));
    }

    IEnumerator RunAni(Text text, int goalValue, float wait, float ani, string pre)
    {
        yield return new WaitForSeconds(wait);
        // After a half-second delay, each value eases from 0 over 0.8 seconds and shows the
        // floored amount, e.g. 12.7 with prefix "x" shows "x12".
        yield return UIAnimations.Ease(0, goalValue, EasingFunction.Ease.EaseOutCirc, ani, (x) =>
        {
            text.text = $"{pre}{Mathf.FloorToInt(x)}";
        });
    }
}
