/*
 * Holds per-sprite placement data and item definitions. HairPosConfig finds a sprite's HairPos,
 * which Adjust can rebase. ItemConfig stores its options as a class name plus JSON, rebuilds them
 * whenever Data is read, and derives its price and localisation keys from level, type and ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class HairPos
{
    public Sprite Ani;
    public Vector2Int Offset;
    public float Rotation;
    public bool DrawNecklace = true;

    public HairPos Adjust(HairPos from, Vector2Int offset)
    {
        return new HairPos()
        {
            Ani = Ani,
            Offset = Offset - from.Offset + offset,
            Rotation = Rotation,
            DrawNecklace = DrawNecklace,
        };
    }
}

[CreateAssetMenu(fileName = "HairPosConfig", menuName = "Config/HairPosConfig")]
public class HairPosConfig : ScriptableObject
{
    public List<HairPos> PositionInfo = new List<HairPos>();

    public HairPos GetPosition(Sprite ani)
    {
        // A missing sprite gets a new unrotated entry with zero offset, while a found one is the
        // stored instance itself, so changes to it alter the asset's list.
        var pos = PositionInfo.Find((info) => info.Ani == ani);
        if (pos == null)
            return new HairPos()
            {
                Ani = ani,
                Offset = Vector2Int.zero,
                Rotation = 0,
            };
        return pos;
    }
}
[Serializable]
public class ItemOption
{
    public string ClassName;
    public string Json;

    public ItemOptionConfig Data
    {
        get
        {
            // Deserialises on every read, yielding a new object each time, and gives null when the
            // result is not an ItemOptionConfig.
            var type = Type.GetType(ClassName);
            return JsonConvert.DeserializeObject(Json, type) as ItemOptionConfig;
        }
    }
}

[Serializable]
public class ItemConfig
{
    public int ID;
    public int Order;
    public int Level;
    public bool FromMaking;
    public ItemType Type;
    public List<ItemOption>  Options;
    public Sprite Icon;

    public int Price
    {
        get
        {
            // Levels 0 to 4 cost 10, 30, 150, 1000 and 3000; any other level falls back to 10.
            switch (Level)
            {
                case 0: return 10;
                case 1: return 30;
                case 2: return 150;
                case 3: return 1000;
                case 4: return 3000;
            }
            return 10;
        }
    }

    public string Key => $"item.name.type{(int)Type}[{ID}].name";
    public string Condition => $"item.name.type{(int)Type}[{ID}].cond";
    /// <summary>
    /// Deserialises every option again on each read and joins their descriptions with two spaces.
    /// </summary>
    public string Desc => string.Join("  ", Options.Select((option) => option.Data.Desc));
}
