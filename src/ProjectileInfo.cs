/*
 * Entity config giving a projectile's integer Speed and Range.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Projectile", menuName = "Config/Projectile")]
public class ProjectileInfo : EntityInfo
{
    public int Speed;
    public int Range;
}
