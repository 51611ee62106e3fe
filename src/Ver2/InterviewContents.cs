/*
 * Lays out an interview news item: a question block on top, then either the answer choices or,
 * once answered, the result list, stacked downward by y. Answer checks the chosen type against
 * each athlete's InterviewType and records positive and negative responses along with condition
 * changes. It then publishes an InterviewEvent and rebuilds the layout through InitInternal, so
 * the result view replaces the choices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ver2
{
    public class InterviewContents : NewsContents
    {
        public GameObject AskPrefab;
        public GameObject AnswerPrefab;
        public GameObject ResultPrefab;

        [System.NonSerialized]
        InterviewNews Data;

        protected override void InitInternal(News news)
        {
            // Clears earlier children so a rebuild after Answer does not stack a second layout.
            ObjectPool.ClearChild(transform);
            Data = news as InterviewNews;

            var askGO = Instantiate(AskPrefab);
            askGO.transform.SetParent(transform, false);
            askGO.GetComponent<InterviewAsk>().Init(Data.Key, Data.ReporterIndex);

            // The next block starts just below the question; y grows more negative going down.
            float y = -askGO.GetComponent<RectTransform>().rect.height;
            if (Data.IsComplete)
            {
                InitResult(Data, y);
            }
            else
            {
                InitAsk(Data, y);
            }
        }

        public void Answer(int index)
        {
            Data.AnswerIndex = index;
            Data.IsComplete = true;
            var athletes = new List<Athlete>(Store.Global.Get<TeamInfo>(0).Athletes);
            // Choice type 4 skips all athlete reactions, leaving both response lists empty.
            if (Data.Types[index] != 4)
            {
                foreach (var athlete in athletes)
                {
                    // gap is the distance between the chosen type and the athlete's type; closer
                    // types react better.
                    int gap = Mathf.Abs(Data.Types[index] - athlete.InterviewType);
                    if (gap == 0)
                    {
                        // Exact match: a 90% chance of a positive response and +30 condition,
                        // otherwise no response.
                        if (Random.Range(0f, 1f) <= 0.9f)
                        {
                            // Answer is a random index below the size of the matching response
                            // table, later used as the [index] in InterviewResponseSlot's key.
                            Data.Positive.Add(new InterviewResponse()
                            {
                                Look = athlete.Look,
                                NameKey = athlete.Name,
                                Answer = Random.Range(0, I18n.Info.Table.GetSize("news.interview.response.positive"))
                            });
                            athlete.AddCondition(30);
                        }
                    }
                    else if (gap == 1)
                    {
                        // Gap of 1: one draw decides: 40% gives positive with +15, the next 40%
                        // gives negative with -15, and the remaining 20% gives no response.
                        float random = Random.Range(0f, 1f);
                        if (random <= 0.4f)
                        {
                            Data.Positive.Add(new InterviewResponse()
                            {
                                Look = athlete.Look,
                                NameKey = athlete.Name,
                                Answer = Random.Range(0, I18n.Info.Table.GetSize("news.interview.response.positive"))
                            });
                            athlete.AddCondition(15);
                        } else if (random <= 0.8f)
                        {
                            Data.Negative.Add(new InterviewResponse()
                            {
                                Look = athlete.Look,
                                NameKey = athlete.Name,
                                Answer = Random.Range(0, I18n.Info.Table.GetSize("news.interview.response.negative"))
                            });
                            athlete.AddCondition(-15);
                        }
                    }
                    else
                    {
                        // Gap of 2 or more: a 60% chance of a negative response and -30 condition.
                        if (Random.Range(0f, 1f) <= 0.6f)
                        {
                            Data.Negative.Add(new InterviewResponse()
                            {
                                Look = athlete.Look,
                                NameKey = athlete.Name,
                                Answer = Random.Range(0, I18n.Info.Table.GetSize("news.interview.response.negative"))
                            });
                            athlete.AddCondition(-30);
                        }
                    }
                }
            }
            EventHandler.Publish(new InterviewEvent()
            {
                PositiveCount = Data.Positive.Count,
                NegativeCount = Data.Negative.Count
            });
            InitInternal(Data);
            TriggerFocus();
        }

        private void InitResult(InterviewNews data, float y)
        {
            var resultGO = Instantiate(ResultPrefab);
            resultGO.transform.SetParent(transform, false);
            resultGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(resultGO.GetComponent<RectTransform>().anchoredPosition.x, y);
            resultGO.GetComponent<InterviewResult>().Init(data);

            // Result height grows by 26 per row of the longer list, plus 45 of padding; with a
            // 100-high question, 3 positive and 1 negative, y = -100 - 78 - 45 = -223 and the
            // panel becomes 223 high.
            y -= Mathf.Max(data.Positive.Count, data.Negative.Count) * 26;
            y -= 45;
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, -y);
        }

        /// <summary>
        /// Places the answer choices right under the question and leaves the panel size as it is.
        /// </summary>
        private void InitAsk(InterviewNews data, float y)
        {
            var answerGO = Instantiate(AnswerPrefab);
            answerGO.transform.SetParent(transform, false);
            answerGO.GetComponent<RectTransform>().anchoredPosition = new Vector2(answerGO.GetComponent<RectTransform>().anchoredPosition.x, y);
            answerGO.GetComponent<InterviewAnswer>().Init(this, data.Key);
        }
    }
}
