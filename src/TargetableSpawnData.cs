/*
 * Spawn data for a targetable entity, adding its team to the base entity fields.
 */
using System;
using UnityEngine;

[Serializable]
public class TargetableSpawnData : EntitySpawnData
{
    public TeamType Team;

    public TargetableSpawnData(string id, int name, string viewName, TeamType team) : base(id, name, viewName)
    {
        Team = team;
    }
}
