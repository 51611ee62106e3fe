/*
 * Drives one draft lineup card that shows either a team-colored question or order image
 * (Background) or an athlete (Data). Each Init method records the team in Team. RunFlip,
 * RunEnemyFlip and RunOpen later use that team to pick sprites or rebuild the athlete, so one Init
 * call must come first. Flips run two FlipRoutine coroutines together: the outgoing face turns
 * edge-on over 0.25 s and hides, and the incoming face waits that long, then turns in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class DraftSlot : MonoBehaviour
{

    public List<Sprite> BlueOrder;
    public Sprite BlueQuestion;
    public Sprite BlueQuestionDone;

    public List<Sprite> RedOrder;
    public Sprite RedQuestion;
    public Sprite RedQuestionDone;

    public GameObject BlueBG;
    public GameObject RedBG;

    public GameObject Data;
    public GameObject Background;
    /// <summary>
    /// Set by InitQuestion, InitAthlete and InitOrder. Any value other than Blue selects the red
    /// sprites.
    /// </summary>
    private TeamType Team;

    public bool UseViewer = true;
    public bool IsOpen;

    public void RunFlip()
    {
        if (Team == TeamType.Blue)
        {
            Background.GetComponent<Image>().sprite = BlueQuestion;
        }
        else
        {
            Background.GetComponent<Image>().sprite = RedQuestion;
        }
        StartCoroutine(FlipRoutine(Data, true));
        StartCoroutine(FlipRoutine(Background, false));
    }

    /// <summary>
    /// Swaps the question sprite to match the team, with no flip animation.
    /// </summary>
    public void RunEnemyFlip()
    {
        if (Team == TeamType.Blue)
        {
            Background.GetComponent<Image>().sprite = BlueQuestion;
        }
        else
        {
            Background.GetComponent<Image>().sprite = RedQuestion;
        }
    }

    /// <summary>
    /// When first is true, the target rotates 0 to -90 degrees and then hides. Otherwise it stays
    /// hidden for 0.25 s, then shows and rotates 90 to 0.
    /// </summary>
    private IEnumerator FlipRoutine(GameObject target, bool first)
    {
        if (first)
        {
            target.SetActive(true);
            yield return UIAnimations.Ease(0, -90, EasingFunction.Ease.Linear, 0.25f, (float y) =>
            {
                target.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, y, 0);
            });
            target.SetActive(false);
        }
        else
        {
            target.SetActive(false);
            yield return new WaitForSeconds(0.25f);
            target.SetActive(true);
            yield return UIAnimations.Ease(90, 0, EasingFunction.Ease.Linear, 0.25f, (float y) =>
            {
                target.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, y, 0);
            });
        }
    }

    /// <summary>
    /// Shows the back face with the team's question sprite. isDone picks the "done" variant.
    /// </summary>
    public void InitQuestion(TeamType team, bool isDone)
    {
        Team = team;

        Data.SetActive(false);
        Background.SetActive(true);
        if (team == TeamType.Blue)
        {
            if (isDone)
            {
                Background.GetComponent<Image>().sprite = BlueQuestionDone;
            }
            else
            {
                Background.GetComponent<Image>().sprite = BlueQuestion;
            }
        }
        else
        {
            if (isDone)
            {
                Background.GetComponent<Image>().sprite = RedQuestionDone;
            }
            else
            {
                Background.GetComponent<Image>().sprite = RedQuestion;
            }
        }
    }

    public void InitAthlete(TeamType team, int id)
    {
        Team = team;

        Data.SetActive(true);
        Background.SetActive(false);
        // A team that is neither Blue nor Red leaves both backgrounds hidden.
        BlueBG.SetActive(team == TeamType.Blue);
        RedBG.SetActive(team == TeamType.Red);
        var athlete = Store.Global.Get<Athlete>(id);
        GetComponent<PropertyViewer>().Init(athlete);
        GetComponent<Ver2.AthleteBrief>().Init(athlete, team);
    }

    public void InitOrder(TeamType team, int order)
    {
        Team = team;

        Data.SetActive(false);
        Background.SetActive(true);

        if (team == TeamType.Blue)
        {
            // Order indexes the team's sprite list directly, so it must be zero-based and less
            // than that list's length.
            Background.GetComponent<Image>().sprite = BlueOrder[order];
        }
        else
        {
            Background.GetComponent<Image>().sprite = RedOrder[order];
        }
    }

    public void RunOpen(int id)
    {
        // Uses the team stored by an earlier Init call, then flips the question face away and the
        // athlete face in.
        IsOpen = true;
        InitAthlete(Team, id);
        StartCoroutine(FlipRoutine(Background, true));
        StartCoroutine(FlipRoutine(Data, false));
    }

    private void Update()
    {
        // The viewer is enabled only when UseViewer allows it and the athlete face is visible.
        GetComponent<PropertyViewer>().enabled = UseViewer && Data.activeSelf;
    }

}
