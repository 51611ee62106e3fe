/*
 * Browsable month view of the schedule. The four slots show one month's days, left and right
 * inputs step the month with wraparound, and X returns to the current month. Month is the only
 * state kept between inputs, and every change redraws through InitMonth.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class ScheduleList : PopupWindow
    {
        public I18nLabel MonthLabel;
        public List<ScheduleSlot> Slots;
        public InputHandler Input;

        int Month;

        public void Start()
        {
            Input.BindButton(ButtonType.LeftMove, 0, OnLeftMove);
            Input.BindButton(ButtonType.RightMove, 0, OnRightMove);
            Input.BindButton(ButtonType.X, 0, OnX);
        }

        public void OnX()
        {
            TodayData today = Store.Global.Get<TodayData>(0);
            Month = today.Time.Month;
            InitMonth(Month);
        }

        public void OnLeftMove()
        {
            Month--;
            // Wraps January back to December: 1 becomes 0 and then 12.
            if (Month == 0)
                Month = 12;
            InitMonth(Month);
        }

        public void OnRightMove()
        {
            Month++;
            // Wraps December forward to January: 12 becomes 13 and then 1.
            if (Month > 12)
                Month -= 12;
            InitMonth(Month);
        }

        protected override void OpenInternal()
        {
            TodayData today = Store.Global.Get<TodayData>(0);
            Month = today.Time.Month;
            MonthLabel.SetBuildParam(new Dictionary<string, string>
            {
                { "month", Month.ToString() },
            });
            InitMonth(Month);
        }

        void InitMonth(int month)
        {
            TodayData today = Store.Global.Get<TodayData>(0);
            MonthLabel.SetBuildParam(new Dictionary<string, string>
            {
                { "year", today.Time.Season.ToString() },
                { "month", month.ToString() },
            });
            for (int i = 0; i < 4; ++i)
            {
                int day = (month - 1) * 4 + i + 1;
                // Passing true lets the slot whose day equals today's day show the focused colors,
                // so the current day stands out only while its month is displayed.
                Slots[i].Init(new SeasonTime(today.Time.Season, day), true);
            }
        }
    }
}
