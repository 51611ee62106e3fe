/*
 * Plays the animation shown while a day advances. First a progress bar fills from a
 * caller-supplied function. Then focus steps through the month's four weekly slots, one day at a
 * time, until it reaches the current day. InitMonth lays out one month as four consecutive days in
 * Slots, and RunRoutine reuses it whenever the walk crosses into another month. Focus input stays
 * locked from the start of RunRoutine until after its final pause.
 */
using Syvovan.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ver2
{
    public class ProgressSchedule : PopupWindow
    {
        public I18nLabel MonthLabel;
        public List<ScheduleSlot> Slots;
        public RectTransform Bar;


        private void InitMonth(SeasonTime time, bool focus)
        {
            MonthLabel.SetBuildParam(new Dictionary<string, string>
            {
                { "year", time.Season.ToString() },
                { "month", time.MonthStr },
            });
            for (int i = 0; i < 4; ++i)
            {
                // Four days per month: month 3 gives days 9, 10, 11 and 12 for slots 0 to 3.
                int day = (time.Month - 1) * 4 + i + 1;
                Slots[i].Init(new SeasonTime(time.Season, day), false);
                if (focus && day == time.Day)
                    Slots[i].SetFocus(true);
            }
        }
        
        public IEnumerator RunRoutine(System.Func<float> prog, SeasonTime start)
        {
            FocusStack.Lock();

            Bar.localScale = new Vector3(0, 1, 1);
            InitMonth(start, true);

            while (true)
            {
                float q = prog.Invoke();
                Bar.localScale = new Vector3(Mathf.Min(1, q), 1, 1);
                // prog may overshoot; the scale above is clamped to 1, while this check uses the
                // raw value.
                if (q >= 1)
                    break;
                yield return null;
            }

            yield return new WaitForSeconds(0.2f);

            TodayData today = Store.Global.Get<TodayData>(0);
            TodayData.ToNext();

            // Builds its own SeasonTime, so incrementing Day below leaves start untouched.
            SeasonTime now = new SeasonTime(start.Season, start.Day);
            while (now.Day < today.Time.Day)
            {
                int pmonth = now.Month;
                // Week - 1 selects the slot, so Week must lie in 1 to 4 to index the four Slots.
                int pidx = now.Week - 1;
                yield return Slots[pidx].FadeFocus(false, 0.4f);

                now.Day++;
                if (now.Month != pmonth)
                {
                    yield return new WaitForSeconds(0.3f);
                    InitMonth(now, false);
                    yield return new WaitForSeconds(0.7f);
                }

                int nidx = now.Week - 1;
                yield return Slots[nidx].FadeFocus(true, 0.4f);
            }

            yield return new WaitForSeconds(1);


            FocusStack.Unlock();
        }
    }
}
