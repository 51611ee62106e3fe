/*
 * Base view for spawned entities: it keeps the GameView and spawn data and sorts its sprite by
 * height.
 */
using UnityEngine;

public class EntityView : MonoBehaviour
{
    private EntitySpawnData info;

    public virtual EntitySpawnData Info => info;

    protected GameView View;

    public virtual void Init(GameView view, EntitySpawnData e)
    {
        View = view;
        info = e;
        transform.localScale = new Vector3(1, 1, 1);
    }

    protected virtual void Update()
    {
        var renderer = GetComponent<SpriteRenderer>();
        if (renderer)
        {
            // Lower objects draw in front. For example, y = 3.7 gives order -3.
            renderer.sortingOrder = -(int)transform.localPosition.y;
        }
        
    }
}
