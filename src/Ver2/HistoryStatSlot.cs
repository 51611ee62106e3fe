/*
 * Fills one champion row of the history stats table from the player's EventData counters, which
 * are saved under Ending/Champ/<champ>/. The row shows pick count, wins, losses, win rate and a
 * kill-plus-assist ratio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class HistoryStatSlot : MonoBehaviour
    {
        public Text Rank;
        public Image Face;
        public I18nLabel Name;
        public Text Pick;
        public Text Win;
        public Text Lose;
        public Text WinRate;
        public Text Rate;

        public void Init(int rank, string champ)
        {
            var saved = Store.Global.Get<EventData>(NetworkHandler.PlayerIndex);
            var champInfo = Store.Global.Config.GetEntityViewInfo(champ);
            Rank.text = $"{rank}";
            var win = saved.GetInt($"Ending/Champ/{champ}/Win");
            var lose = saved.GetInt($"Ending/Champ/{champ}/Lose");
            var kill = saved.GetInt($"Ending/Champ/{champ}/Kill");
            var death = saved.GetInt($"Ending/Champ/{champ}/Death");
            var assist = saved.GetInt($"Ending/Champ/{champ}/Assist");
            float p = kill + assist;
            // With no deaths, the ratio is kills plus assists times 1.2 rather than a division;
            // e.g. 8 kills and 4 assists give 14.40 with 0 deaths and 6.00 with 2 deaths.
            var r = death == 0 ? p * 1.2f : p / death;
            Name.text = "champion." + champ.ToEnLower();
            Face.sprite = champInfo.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
            Pick.text = $"{win + lose}";
            Win.text = $"{win}";
            Lose.text = $"{lose}";
            // Max(1, ...) keeps a champion with no games at 0.00% instead of dividing by zero;
            // e.g. 3 wins out of 4 games gives 75.00%.
            WinRate.text = $"{win * 100f / Mathf.Max(1, win + lose):0.00}%";
            Rate.text = $"{r:0.00}:1";
        }
    }
}
