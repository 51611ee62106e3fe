/*
 * Base death-effect component whose virtual Init does nothing until overridden.
 */
using UnityEngine;

public class DeathEffectView : MonoBehaviour
{
    public virtual void Init(ChampionView champ)
    {
    }
}
