using UnityEngine;

/// <summary>
/// Base of every simulated object. The id (Name) is allocated at construction, so an entity may
/// send events before it is added to the game.
/// </summary>
public abstract class Entity
{
    public Game Game;
    public readonly int Name;
    public int StartFrame;
    public Vector2Int Position;
    public int Radius;
    /// <summary>
    /// Ignored entities stay in the game but are left out of searches and pushing.
    /// </summary>
    public bool Ignored;

    /// <summary>
    /// The view's prefab key.
    /// </summary>
    public abstract string ID { get; }

    /// <summary>
    /// The label a view shows for the entity.
    /// </summary>
    public virtual string ViewName => ID;

    public virtual EntitySpawnData SpawnData => new EntitySpawnData(ID, Name, ViewName);

    protected Entity(Game game)
    {
        Game = game;
        Name = game.AllocName();
        StartFrame = game.Frame;
    }

    public virtual void Run()
    {
    }

    /// <summary>
    /// Squared distance between the two centres.
    /// </summary>
    public int Distance(Entity other)
    {
        return Position.DistanceSq(other.Position);
    }
}
