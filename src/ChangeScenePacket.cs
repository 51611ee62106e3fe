/*
 * Serializable TFMPacket subclass whose only payload is one scene name string.
 */
using System;

[Serializable]
public class ChangeScenePacket : TFMPacket
{
    public string SceneName;
}
