/*
 * One row of the scrim history list. It shows the record number, a champion icon for each side and
 * the score with the winning side colored, and passes clicks back to ScrimListUI for the detail
 * view.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class ScrimListSlot : MonoBehaviour
    {
        public Config Config;
        public UILayoutConfig Layout;
        public Text Number;
        public Text Score;
        public Transform Blues;
        public Transform Reds;
        public GameObject ChampSlot;
        public GameObject DetailButton;

        ScrimListUI UI;
        ScrimStat Stat;
        readonly List<GameObject> Champs = new List<GameObject>();


        public void Init(ScrimListUI ui, ScrimStat stat)
        {
            // Init can be called again on a reused row, so icons from the previous record are
            // destroyed first.
            foreach (var s in Champs)
                Destroy(s);
            Champs.Clear();

            UI = ui;
            Stat = stat;
            // Both loops use the blue count, so RedStat must have at least as many entries as
            // BlueStat.
            int size = stat.BlueStat.Count;

            // Displayed one-based: ID 0 shows as 1.
            Number.text = (stat.ID + 1).ToString();
            for (int i = 0; i < size; ++i)
            {
                GameObject champ = Instantiate(ChampSlot);
                champ.GetComponent<MemberChampSlot>().Init(stat.BlueStat[i].Champion);
                champ.transform.SetParent(Blues, false);
                Champs.Add(champ);
            }
            for (int i = 0; i < size; ++i)
            {
                GameObject champ = Instantiate(ChampSlot);
                champ.GetComponent<MemberChampSlot>().Init(stat.RedStat[i].Champion);
                champ.transform.SetParent(Reds, false);
                Champs.Add(champ);
            }

            string colorHex = ColorUtility.ToHtmlStringRGB(Layout.GetColor("RankWin"));
            // Only a strictly higher blue score colors blue; a tie colors the red score.
            if (stat.BlueScore > stat.RedScore)
                Score.text = string.Format($"<color=#{colorHex}>{stat.BlueScore}</color> : {stat.RedScore}");
            else
                Score.text = string.Format($"{stat.BlueScore} : <color=#{colorHex}>{stat.RedScore}</color>");
        }

        public void Click()
        {
            UI.SelectDetail(Stat);
        }

    }
}
