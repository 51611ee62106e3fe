public static class ActionTargetTypeExt
{
    /// <summary>
    /// The side a reversed unit means: ally kinds become Enemy and Enemy becomes Ally.
    /// </summary>
    public static ActionTargetType Reverse(this ActionTargetType type)
    {
        switch (type)
        {
            case ActionTargetType.Ally:
            case ActionTargetType.AllyWithSelf:
                return ActionTargetType.Enemy;
            case ActionTargetType.Enemy:
                return ActionTargetType.Ally;
        }
        return type;
    }

    /// <summary>
    /// Whether user may aim an effect of this type at target.
    /// </summary>
    public static bool CanTarget(this ActionTargetType type, Targetable user, Targetable target)
    {
        switch (type)
        {
            case ActionTargetType.Self:
                return target == user;
            case ActionTargetType.Ally:
                return target != user && target.Team == user.Team && target.CanAllyTarget;
            case ActionTargetType.AllyWithSelf:
                return target == user || target.Team == user.Team && target.CanAllyTarget;
            case ActionTargetType.Enemy:
            case ActionTargetType.EnemyField:
                return target.Team != user.Team && target.CanTarget;
            case ActionTargetType.Pos:
                return true;
        }
        return false;
    }
}
