using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ban/pick test bench panel: shows the last bench game, its score, each side's picks and bans.
/// </summary>
public class BanPickMatchPanel : MonoBehaviour
{
    public Text Text;

    public void Result(Game game)
    {
        var blue = game.FindChampions(c => c.Team == TeamType.Blue).Select(c => c.GetInfo().Name);
        var red = game.FindChampions(c => c.Team == TeamType.Red).Select(c => c.GetInfo().Name);
        Text.text = string.Format("Blue {0} : {1} Red\nBlue pick: {2} / ban: {3}\nRed pick: {4} / ban: {5}",
            game.BlueScore, game.RedScore,
            string.Join(", ", blue), string.Join(", ", game.BlueBan),
            string.Join(", ", red), string.Join(", ", game.RedBan));
    }
}
