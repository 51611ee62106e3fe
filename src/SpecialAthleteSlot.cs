/*
 * List entry that shows one athlete through its AthleteBrief and hands that athlete to the special
 * training selection when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class SpecialAthleteSlot : MonoBehaviour
{
    SpecialAthleteSelect UI;

    public void Init(SpecialAthleteSelect ui, Athlete athlete)
    {
        UI = ui;
        GetComponent<Ver2.AthleteBrief>().Init(athlete);
    }

    public void Click()
    {
        UI.Select(GetComponent<Ver2.AthleteBrief>().GetInfo());
    }
}
