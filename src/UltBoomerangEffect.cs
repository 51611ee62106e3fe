/*
 * Spawns rings of UltBoomerang entities around the user: each UltBoomerangInfo entry adds Count
 * boomerangs spread evenly by angle at its own Radius and Speed. All of them share Duration,
 * DamageRange and OnHit, start at the user's position and report a spawn at the current frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UltBoomerangInfo
{
    public float AngleOffset;
    public int Count;
    public int Radius;
    public int Speed;
}
[CreateAssetMenu(fileName = "UltBoomerang", menuName = "ProjectileConfig/UltBoomerangEffect")]
public class UltBoomerangEffect : ActionEffect, IRange, IActionEffectOption, IOnHit
{
    public string Name;
    public List<UltBoomerangInfo> Info;
    public List<ActionEffect> OnHit;
    public int Duration;
    public int DamageRange;

    public override void Apply(ActionTarget user, ActionTarget Target)
    {
        var game = user.Target.Game;
        foreach (var info in Info)
        {
            for (int i = 0; i < info.Count; i++)
            {
                // Start angle in radians: Count 4 with AngleOffset 45 gives 45, 135, 225 and 315
                // degrees.
                var offset = Mathf.Deg2Rad * info.AngleOffset + 2 * Mathf.PI / info.Count * i;
                var boomerang = new UltBoomerang(Name, info.Speed, info.Radius, Duration, offset, user.Target, OnHit, DamageRange)
                {
                    Position = user.Position
                };
                game.AddEntity(boomerang);
                game.AddEvent(new SpawnEvent(boomerang.Name, game.Frame, user.Position));
            }
        }
    }

    public override bool CanUseTo(ActionTarget user, ActionTarget target)
    {
        var range = GetEffectRange();
        return base.CanUseTo(user, target)
               && !(user.Position.DistanceSq(target.Position) > range * range);
    }

    public int GetEffectRange()
    {
        // Reach is the widest ring plus 30: radii 50 and 80 give 110, which CanUseTo then squares.
        return Info.Max(info => info.Radius) + 30;
    }

    public RangeShape GetRangeShape()
    {
        return RangeShape.Circle;
    }

    public List<ActionEffect> GetOnHitEffect()
    {
        return OnHit;
    }
}
