/*
 * Destroys an effect once its Casted champion is gone or inactive, when DestroyWhenCastedDead is
 * set.
 */
using UnityEngine;

public class EffectView : MonoBehaviour
{
    public string EffectName;
    public GameObject Caster;
    public ChampionView Casted;
    public bool UseFlip = false;
    public Vector3 CastedTo;

    public GameObject Target;
    public float Duration;
    public bool DestroyWhenCastedDead = false;

    void OnDisable()
    {
        // Checking here as well covers an effect that is disabled, because Update no longer runs
        // on it then.
        if (DestroyWhenCastedDead)
        {
            if (Casted == null|| Casted.gameObject.activeSelf == false )
            {
                Destroy(this.gameObject);
            }
        }
    }

    void Update()
    {
        if (DestroyWhenCastedDead)
        {
            if (Casted == null || Casted.gameObject.activeSelf == false)
            {
                Destroy(this.gameObject);
            }
        }
        
    }

}
