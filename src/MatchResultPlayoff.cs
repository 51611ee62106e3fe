using UnityEngine;

/// <summary>
/// The result board of a playoff match day: the player's league bracket with today's games
/// played out, and the day's rewards.
/// </summary>
public class MatchResultPlayoff : MonoBehaviour
{
    public Ver2.PlayoffView View;
    public MatchResultReward Earn;

    public void Init()
    {
        View.Init(true);
        Earn.Run();
    }
}
