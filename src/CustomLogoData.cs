using System;
using UnityEngine;

/// <summary>
/// A team logo kept as PNG bytes (so it saves and travels in packets); the sprite is rebuilt
/// from them when needed.
/// </summary>
[Serializable]
public class CustomLogoData
{
    public byte[] RawData;

    [NonSerialized]
    Sprite logo;

    public CustomLogoData()
    {
    }

    public CustomLogoData(byte[] rawData)
    {
        RawData = rawData;
    }

    public CustomLogoData(Sprite sprite)
    {
        UpdateTexture(sprite);
    }

    public Sprite Logo
    {
        get
        {
            if (logo == null && RawData != null)
                UpdateTexture(RawData);
            return logo;
        }
    }

    public void UpdateTexture(Sprite sprite)
    {
        RawData = sprite.texture.EncodeToPNG();
        logo = sprite;
    }

    public void UpdateTexture(byte[] rawData)
    {
        RawData = rawData;
        var texture = new Texture2D(2, 2);
        texture.LoadImage(rawData);
        texture.filterMode = FilterMode.Point;
        logo = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
