/*
 * Fills the question part of an interview from a question key and a reporter index, using the same
 * reporter keys for name and affiliation. The question text gets the name of team 0 as its my_team
 * parameter.
 */
using Syvovan.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InterviewAsk : MonoBehaviour
{
    public I18nLabel PreAsk;
    public I18nLabel ReporterName;
    public I18nLabel ReporterBelong;
    public I18nLabel Ask;
    public void Init(string key, int reporterIndex)
    {
        // PreAsk receives the affiliation key as its belong parameter, not a resolved string.
        PreAsk.SetBuildParam(new Dictionary<string, string>()
        {
            { "belong", $"news.interview.reporter[{reporterIndex}].belong"}
        });
        Ask.text = $"news.interview.{key}.ask";
        Ask.SetBuildParam(new Dictionary<string, string>()
        {
            { "my_team", Store.Global.Get<TeamInfo>(0).Name}
        });
        ReporterName.text = $"news.interview.reporter[{reporterIndex}].name";
        ReporterBelong.text = $"news.interview.reporter[{reporterIndex}].belong";
    }
}
