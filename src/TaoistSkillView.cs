using UnityEngine;

public class TaoistSkillView : EffectView
{
    public int Order;
    public Color Color;
    public float Amount;

    /// <summary>
    /// The flash runs for this effect's Duration on the champion that cast it.
    /// </summary>
    void Start()
    {
        Casted.GetComponent<ChampionView>().StartFlash(Order, Color, Duration, false, Amount);
    }

    /// <summary>
    /// The champion's view may be going with it (the effect is its child): then there is no flash to stop.
    /// </summary>
    void OnDestroy()
    {
        if (Casted)
		    Casted.GetComponent<ChampionView>().StopFlash();
	}
}
