/*
 * Works as a lazily loaded singleton. The first read of Data loads the object through FileHandler,
 * or starts a blank one when no file exists. Callers edit Data's fields in place and then call
 * Save, which serializes the whole object with BinaryFormatter into memory and writes the bytes
 * back in one call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The profile shared by all saves (team name, coach, logos, AI team names), kept in "common".
/// </summary>
[Serializable]
public class CommonStore
{
    const string FileName = "common";

    static CommonStore data;

    public static CommonStore Data
    {
        get
        {
            if (data == null)
                data = Load();
            return data;
        }
    }

    public string TeamName = "";
    public string CoachName = "";
    public int CoachHair;
    public CustomLogoData TeamLogo = new CustomLogoData();
    public List<CustomLogoData> CustomLogos = new List<CustomLogoData>();
    public bool IsInitProfile;
    public AITeamListData AITeamData;

    static CommonStore Load()
    {
        if (!FileHandler.Exists(FileName))
            return new CommonStore();
        using (var stream = FileHandler.OpenRead(FileName))
        {
            return (CommonStore)new BinaryFormatter().Deserialize(stream);
        }
    }

    public static void Save()
    {
        using (var stream = new MemoryStream())
        {
            // Save goes through Data, so calling it before any read loads or creates the profile
            // first instead of serializing null.
            new BinaryFormatter().Serialize(stream, Data);
            FileHandler.WriteAllBytes(FileName, stream.ToArray());
        }
    }

    /// <summary>
    /// Adds a PNG file as a custom logo.
    /// </summary>
    public void AddLogo(string path)
    {
        CustomLogos.Add(new CustomLogoData(File.ReadAllBytes(path)));
    }

    public void RemoveLogo(int index)
    {
        // An index outside the list is ignored.
        if (index >= 0 && index < CustomLogos.Count)
            CustomLogos.RemoveAt(index);
    }
}
