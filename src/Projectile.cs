/*
 * A base entity for projectiles that records the attacker and joins the attacker's game.
 */
using UnityEngine;

public class Projectile : Entity
{
    public override string ID => "Projectile";
    public Targetable Attacker;

    public Projectile(Targetable attacker) : base(attacker.Game)
    {
        Attacker = attacker;
    }
}
