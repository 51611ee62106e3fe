/*
 * Pairs an optional target entity with a grid position and an effect coefficient that starts at 1.
 * The single-entity constructor copies where the entity stands at that moment. The two-argument
 * form lets the position differ from the entity's own position.
 */
using UnityEngine;

public class ActionTarget
{
    public Targetable Target;
    public Vector2Int Position;
    public float Coef;      // 효과 계수. AoE에서 깎이기 위해 계수를 나타냄.

    public ActionTarget()
    {
        Target = null;
        Position = Vector2Int.zero;
        Coef = 1f;
    }

    public ActionTarget(Targetable champ)
    {
        Target = champ;
        Position = Target.Position;
        Coef = 1f;
    }

    public ActionTarget(Targetable champ, Vector2Int pos)
    {
        Target = champ;
        Position = pos;
        Coef = 1f;
    }
}
