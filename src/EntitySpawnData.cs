/// <summary>
/// What a view needs to create an entity's object: the prefab key, the entity id and a label.
/// </summary>
[System.Serializable]
public class EntitySpawnData
{
    public string ID;
    public int Name;
    public string ViewName;

    public EntitySpawnData(string id, int name, string viewName)
    {
        ID = id;
        Name = name;
        ViewName = viewName;
    }
}
