/*
 * Base for add-on view components, with an empty initialisation hook.
 */
using UnityEngine;

public class EntityViewComponent : MonoBehaviour
{
    public virtual void Init(GameView view, EntitySpawnData e)
    {

    }
	
}
