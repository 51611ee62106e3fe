/*
 * One weekly slot of the schedule. It instantiates a content prefab chosen from the flag value
 * stored for its day, labels itself with the week number and draws focus by swapping two images.
 * Init replaces any earlier content, so a slot can be reused as ProgressSchedule and ScheduleList
 * page through months. Focus changes, instant or faded, are passed on to the content's
 * ScheduleContents component so the slot and its contents change together.
 */
using Syvovan.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Ver2
{
    public class ScheduleSlot : MonoBehaviour
    {
        public UILayoutConfig LayoutConfig;
        public I18nLabel WeekHeader;
        public Image Normal;
        public Image Focused;
        public GameObject SkipPrefab;
        public GameObject RecruitPrefab;
        public GameObject DefaultPrefab;
        public GameObject MatchPrefab;
        public GameObject PracticePrefab;

        /// <summary>
        /// Holds the content built by the last Init; SetFocus and FadeFocus skip it while it is
        /// null.
        /// </summary>
        GameObject ContentsInstance;

        public void Init(SeasonTime time, bool setColor)
        {
            if (ContentsInstance)
                Object.Destroy(ContentsInstance);
            TodayData today = Store.Global.Get<TodayData>(0);
            // Order matters: the combined check comes before the single-flag checks. A value of 1
            // gives Skip, 0x0102 Practice, 0x0100 Recruit, 0x0002 Match and 0 Default. The Skip
            // test is exact equality, so 0x0101 falls through to Recruit.
            if (today.Days[time.Day] == 1)
            {
                ContentsInstance = Object.Instantiate(SkipPrefab);
            }
            else if ((today.Days[time.Day] & 0x0100) != 0 && (today.Days[time.Day] & 0x0002) != 0)
            {
                ContentsInstance = Object.Instantiate(PracticePrefab);
            }
            else if ((today.Days[time.Day] & 0x0100) != 0)
            {
                ContentsInstance = Object.Instantiate(RecruitPrefab);
            }
            else if ((today.Days[time.Day] & 0x0002) != 0)
            {
                ContentsInstance = Object.Instantiate(MatchPrefab);
            }
            else
            {
                ContentsInstance = Object.Instantiate(DefaultPrefab);
            }

            // false keeps the prefab's local layout relative to the slot instead of its world
            // position.
            ContentsInstance.transform.SetParent(transform, false);
            ContentsInstance.GetComponent<ScheduleContents>().Init(time);

            // Runs after the content exists, so its ScheduleContents receives the same focus
            // state.
            SetFocus(setColor && today.Time.Day == time.Day);

            WeekHeader.SetBuildParam(new System.Collections.Generic.Dictionary<string, string>
            {
                { "week", time.Week.ToString() },
            });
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

            if (ContentsInstance)
                ContentsInstance.GetComponent<ScheduleContents>().SetFocus(focus);
        }


        public IEnumerator FadeFocus(bool focus, float time)
        {
            if (ContentsInstance)
                StartCoroutine(ContentsInstance.GetComponent<ScheduleContents>().FadeFocus(focus, time));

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
