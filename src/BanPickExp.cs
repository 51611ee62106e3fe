/*
 * Fills one experience row with an athlete's name and the gain for a champion, and tints
 * enemy-team rows with the Enemy colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BanPickExp : MonoBehaviour
{
    public I18nLabel Name;
    public Text Exp;
    public Color MyExp;
    public Color Enemy;

    public void Init(Athlete athlete, string champion)
    {
        Name.text = athlete.Name;

        Exp.text = string.Format("+{0}", athlete.GetExp(champion));
        if (athlete.Team.ID == GameTeam.MyTeam)
        {
            Exp.color = MyExp;
        }
        else
        {
            Name.color = Enemy;
            Exp.color = Enemy;
        }
    }
}
