using System;

/// <summary>
/// A guest tells the host something about itself (the scene it has loaded: Key "NowScene"); read through
/// TFMSocketManager.GetUserData.
/// </summary>
[Serializable]
public class UserDataPacket : TFMPacket
{
    public string Key;
    public string Value;
}
