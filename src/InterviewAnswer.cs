/*
 * Binds a row of answer labels to the interview they belong to. Init fills every label with the
 * answer key for its position and keeps the contents object; Answer forwards a clicked index to
 * it, so Init must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class InterviewAnswer : MonoBehaviour
{
    public List<I18nLabel> Answers;

    [System.NonSerialized]
    private Ver2.InterviewContents Contents;
    public void Init(Ver2.InterviewContents contents, string key)
    {
        Contents = contents;

        for (int i = 0; i < Answers.Count; i++)
        {
            // Label i gets the i-th select key, so the label order must match the answer order.
            Answers[i].text = $"news.interview.{key}.select[{i}]";
        }
    }

    public void Answer(int index)
    {
        Contents.Answer(index);
    }
}
