/*
 * One row of a team's match history: it fills both sides' picks, marks the side of the given team,
 * colours the winning score, and rebuilds the ban icons of both sides from pooled slots.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class TeamStatMatchSlot : MonoBehaviour
    {
        public Config Config;
        public Syvovan.UI.UILayoutConfig Layout;
        public MatchResultTeamSide BlueSide;
        public MatchResultTeamSide RedSide;
        public Text Round;
        public Text Set;
        public Text Score;
        public GameObject BlueLine;
        public GameObject RedLine;
        public Transform BlueBan;
        public Transform RedBan;
        public GameObject BanSlot;

        public void Init(GameStat stat, TeamInfo team)
        {
            // The bans are shown apart, below.
            BlueSide.Init(stat.BlueTeam, new(), stat.BluePick, false);
            RedSide.Init(stat.RedTeam, new(), stat.RedPick, false);
            BlueLine.SetActive(stat.BlueTeam == team);
            RedLine.SetActive(stat.RedTeam == team);
            // ToHtmlStringRGB returns the hex digits without "#", which is why the tags add it.
            var winColor = ColorUtility.ToHtmlStringRGB(Layout.GetColor("RankWin"));
            // A tie goes to the else branch, so a 1:1 score colours the red side's number.
            if (stat.BlueScore > stat.RedScore)
            {
                Score.text = $"<color=#{winColor}>{stat.BlueScore}</color>:{stat.RedScore}";
            }
            else
            {
                Score.text = $"{stat.BlueScore}:<color=#{winColor}>{stat.RedScore}</color>";
            }

            Round.text = stat.Schedule.MatchInfo;
            Set.text = $"SET {stat.Set}";

            // Pooled children from a previous Init are returned first so a reused row does not
            // keep old bans.
            ObjectPool.ClearChild(BlueBan);
            foreach (var item in stat.BlueBan)
            {
                var slot = ObjectPool.Pull(BanSlot);
                // The ban icon is the sprite on the champion view prefab's SpriteRenderer.
                slot.GetComponent<MatchResultPickban>().Init(Config.GetEntityViewInfo(item).ViewPrefab.GetComponent<SpriteRenderer>().sprite);
                slot.transform.SetParent(BlueBan, false);
            }

            ObjectPool.ClearChild(RedBan);
            foreach (var item in stat.RedBan)
            {
                var slot = ObjectPool.Pull(BanSlot);
                slot.GetComponent<MatchResultPickban>().Init(Config.GetEntityViewInfo(item).ViewPrefab.GetComponent<SpriteRenderer>().sprite);
                slot.transform.SetParent(RedBan, false);
            }
        }
    }
}
