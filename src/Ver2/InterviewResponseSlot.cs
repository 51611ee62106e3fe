/*
 * Fills one interview response row: the answer is colored RankWin if positive or WarnRed if
 * negative, and the row shows the athlete's face and name. The answer text gets a response
 * parameter that is a table key such as news.interview.response.positive[2], built from the
 * polarity and the stored index.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2
{
    public class InterviewResponseSlot : MonoBehaviour
    {
        public UILayoutConfig Config;
        public MemberLook Face;
        public I18nLabel Name;
        public I18nLabel Answer;

        public void Init(bool isPositive, InterviewResponse response)
        {
            if (isPositive)
            {
                Answer.color = Config.GetColor("RankWin");
            }
            else
            {
                Answer.color = Config.GetColor("WarnRed");
            }
            Face.Init(response.Look);
            Name.text = response.NameKey;
            Answer.SetBuildParam(new System.Collections.Generic.Dictionary<string, string>()
            {
                { "response", string.Format("news.interview.response.{0}[{1}]", isPositive ? "positive" : "negative", response.Answer) }
            });
        }
    }
}
