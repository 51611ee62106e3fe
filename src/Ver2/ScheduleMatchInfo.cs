/*
 * Displays one match schedule entry: team logos, names and scores, with a highlight for the
 * player's team and for a side whose score equals the wins needed. Init stores only the schedule
 * ID, and UpdateInfo re-reads the entry from the global store on every Update, so the card follows
 * score changes without another Init. SetFocus switches the Normal and Focused images at once,
 * while FadeFocus cross-fades between the same two states.
 */
using Syvovan.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class ScheduleMatchInfo : MonoBehaviour
    {
        public UILayoutConfig LayoutConfig;
        public Image BlueLogo;
        public Image RedLogo;
        public Text BlueName;
        public Text RedName;
        public Text BlueScore;
        public Text RedScore;
        public Image Normal;
        public Image Focused;
        public GameObject Event;

        /// <summary>
        /// -1 marks a card that has not been initialised; UpdateInfo does nothing until Init
        /// replaces it.
        /// </summary>
        int ScheduleID = -1;

        public void Init(MatchSchedule schedule)
        {
            ScheduleID = schedule.ID;
            UpdateInfo();
        }

        private void UpdateInfo()
        {
            if (ScheduleID == -1)
                return;

            var schedule = Store.Global.Get<MatchSchedule>(ScheduleID);
            // The event marker shows whenever the schedule carries an EventMatch.
            Event.SetActive(schedule.EventMatch != null);
            if (schedule.BlueTeam != null)
            {
                BlueLogo.gameObject.SetActive(true);
                BlueLogo.sprite = schedule.BlueTeam.Logo;
                BlueName.text = schedule.BlueTeam.Name;
                BlueScore.text = schedule.BlueScore.ToString();
                if (schedule.BlueTeam.ID == NetworkHandler.PlayerIndex)
                    BlueName.color = LayoutConfig.GetColor("MainSelectedYellow");
                // The test is equality, not greater-than: a side at exactly NeedWin wins gets the
                // RankWin color.
                if (schedule.BlueScore == schedule.NeedWin)
                    BlueScore.color = LayoutConfig.GetColor("RankWin");
            }
            else
            {
                // A side with no team yet shows no logo, a localized unknown label and a score of
                // 0.
                BlueLogo.gameObject.SetActive(false);
                BlueName.text = I18n.Info.Table.Get("match.unknown");
                BlueScore.text = "0";
            }
            if (schedule.RedTeam != null)
            {
                RedLogo.gameObject.SetActive(true);
                RedLogo.sprite = schedule.RedTeam.Logo;
                RedName.text = schedule.RedTeam.Name;
                RedScore.text = schedule.RedScore.ToString();
                if (schedule.RedTeam.ID == NetworkHandler.PlayerIndex)
                    RedName.color = LayoutConfig.GetColor("MainSelectedYellow");
                if (schedule.RedScore == schedule.NeedWin)
                    RedScore.color = LayoutConfig.GetColor("RankWin");
            }
            else
            {
                RedLogo.gameObject.SetActive(false);
                RedName.text = I18n.Info.Table.Get("match.unknown");
                RedScore.text = "0";
            }
        }

        private void Update()
        {
            UpdateInfo();
        }

        public void SetFocus(bool focus)
        {
            if (focus)
            {
                Normal.color = LayoutConfig.GetColor("Transparent");
                Focused.color = LayoutConfig.GetColor("White");
            } 
            else
            {
                Normal.color = LayoutConfig.GetColor("White");
                Focused.color = LayoutConfig.GetColor("Transparent");
            }
        }

        public IEnumerator FadeFocus(bool focus, float time)
        {
            // With focus true, pre is White and nxt Transparent, so as t goes from 0 to 1 Normal
            // fades from White to Transparent and Focused does the reverse, ending where
            // SetFocus(true) would leave them; false runs the opposite way.
            var pre = focus ? LayoutConfig.GetColor("White") : LayoutConfig.GetColor("Transparent");
            var nxt = focus ? LayoutConfig.GetColor("Transparent") : LayoutConfig.GetColor("White");
            yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.Linear, time, new UIAnimations.Render<float>(t =>
            {
                Normal.color = Color.Lerp(pre, nxt, t);
                Focused.color = Color.Lerp(nxt, pre, t);
            }));
            yield break;
        }
    }
}
