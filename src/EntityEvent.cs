/// <summary>
/// One event of a frame, addressed to the entity it concerns; views subscribe by type and entity.
/// </summary>
[System.Serializable]
public class EntityEvent
{
    public int Entity;
    public int Frame;

    public EntityEvent(int entity, int frame)
    {
        Entity = entity;
        Frame = frame;
    }
}
