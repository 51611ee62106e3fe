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

    void OnDestroy()
    {
		Casted.GetComponent<ChampionView>().StopFlash();
	}
}
