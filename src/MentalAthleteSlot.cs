/*
 * List entry that shows one athlete through its AthleteBrief and hands that athlete back to the
 * selection popup when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

public class MentalAthleteSlot : MonoBehaviour
{
    MentalAthleteSelect UI;

    public void Init(MentalAthleteSelect ui, Athlete athlete)
    {
        UI = ui;
        GetComponent<Ver2.AthleteBrief>().Init(athlete);
    }

    public void Click()
    {
        UI.Select(GetComponent<Ver2.AthleteBrief>().GetInfo());
    }
}
