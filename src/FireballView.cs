/*
 * Places a projectile sprite at its spawn position when the spawn event for its name arrives.
 */
using UnityEngine;

public class FireballView : EntityView
{
    public override void Init(GameView view, EntitySpawnData e)
    {
        base.Init(view,e);
        view.Subscribe<SpawnEvent>(e.Name, OnSpawn);
    }

    void OnSpawn(SpawnEvent e)
    {
        transform.localPosition = new Vector3(e.Position.x, e.Position.y, 0);
        
    }
}
