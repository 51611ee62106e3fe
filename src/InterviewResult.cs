/*
 * Shows the answer the player gave in an interview and the reactions it drew. Init sets the answer
 * label, then shows either a single no-response block when there are no reactions at all, or a
 * positive and a negative column. Each column gets one slot per reaction, or one placeholder slot
 * when that side is empty.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ver2;

public class InterviewResult : MonoBehaviour
{
    public I18nLabel Answer;
    public GameObject Positive;
    public GameObject Negative;
    public GameObject NoResponse;

    public GameObject ResponseSlot;
    public GameObject NoResponseSlot;

    public void Init(InterviewNews news)
    {
        Answer.SetBuildParam(new Dictionary<string, string>()
        {
            { "answer", $"news.interview.{news.Key}.select[{news.AnswerIndex}]" }
        });

        // With no reactions on either side both columns are hidden and the method ends early.
        if(news.Positive.Count == 0 && news.Negative.Count == 0)
        {
            Positive.SetActive(false);
            Negative.SetActive(false);
            NoResponse.SetActive(true);
            return;
        }

        Positive.SetActive(true);
        Negative.SetActive(true);

        foreach (var resp in news.Positive)
        {
            var go = Instantiate(ResponseSlot);
            go.GetComponent<InterviewResponseSlot>().Init(true, resp);
            go.transform.SetParent(Positive.transform, false);
        }

        // Only this side is empty, so a placeholder stands in to keep the column from appearing
        // blank.
        if(news.Positive.Count == 0)
        {
            var go = Instantiate(NoResponseSlot);
            go.transform.SetParent(Positive.transform, false);
            go.GetComponent<I18nLabel>().text = "news.interview.positive_none";
        }

        foreach (var resp in news.Negative)
        {
            var go = Instantiate(ResponseSlot);
            go.GetComponent<InterviewResponseSlot>().Init(false, resp);
            go.transform.SetParent(Negative.transform, false);
        }

        if (news.Negative.Count == 0)
        {
            var go = Instantiate(NoResponseSlot);
            go.transform.SetParent(Negative.transform, false);
            go.GetComponent<I18nLabel>().text = "news.interview.negative_none";
        }

        NoResponse.SetActive(false);
    }
}
