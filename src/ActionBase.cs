using UnityEngine;

/// <summary>
/// An action asset a unit can own (a plain Action or a switch over several); each unit gets its own
/// player for it.
/// </summary>
public abstract class ActionBase : ScriptableObject
{
    public string Name;

    public abstract ActionPlayer GetActionPlayer(Game game, Actionable caster, PatchData patch);
}
