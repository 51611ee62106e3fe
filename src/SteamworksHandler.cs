/*
 * Wraps the Steam client for the whole session. The first instance initialises Steam, survives
 * scene loads and syncs each remote file into Store. Update pumps Steam callbacks every frame, and
 * quitting shuts the client down. Static helpers use Steam remote storage and user stats, and use
 * a GOG Galaxy manager on the same object for achievements and for mirroring written files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;

public class SteamworksHandler : MonoBehaviour
{
    const uint SteamAppId = 0; // Steam app id

    static SteamworksHandler Instance;
    GogGalaxyManager Gog;

    void Awake()
    {
        // A later instance returns before any set-up, so Steam is initialised only once.
        if (Instance)
        {
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        Gog = GetComponent<GogGalaxyManager>();
        try
        {
            SteamClient.Init(SteamAppId, false);
            // 10 * 1024 * 1024 is 10,485,760 bytes.
            SteamNetworkingUtils.SendBufferSize = 10 * 1024 * 1024;
            SyncCloud();
        }
        catch (System.Exception e)
        {
            Debug.Log($"steam loading error : {e}");
        }
    }

    void SyncCloud()
    {
        foreach (var name in SteamRemoteStorage.Files)
        {
            Store.SyncFile(name);
        }
    }

    void Update()
    {
        SteamClient.RunCallbacks();
    }

    void OnApplicationQuit()
    {
        SteamClient.Shutdown();
    }
    
    public static void DeleteFile(string name)
    {
        try
        {
            SteamRemoteStorage.FileDelete(name);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    
    public static void WriteFile(string name, byte[] contents)
    {
        try
        {
            SteamRemoteStorage.FileWrite(name, contents);
            // When GOG is signed in, it is passed the path of this name under persistentDataPath,
            // not the contents array.
            if (Instance.Gog.IsLoggedOn(false))
            {
                Instance.Gog.Storage.CopyFileToLocalStorage(
                    Path.Combine(Application.persistentDataPath, name)
                );
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public static IEnumerable<string> ListFile()
    {
        return SteamRemoteStorage.Files;
    }

    /// <summary>
    /// Unlike the write helpers, read and list have no try block, so Steam errors reach the caller.
    /// </summary>
    public static byte[] ReadFile(string name)
    {
        return SteamRemoteStorage.FileRead(name);
    }

    public static void SetAchievement(string name)
    {
        if (!Instance) return;
        
        try
        {
            Instance.Gog.StatsAndAchievements.SetAchievement(name);
        }
        catch (Exception e)
        {
            Debug.Log($"GetAchievement error : {e}");
        }
    }

    public static void AddStatInt(string stat, int added)
    {
        if (!Instance) return;

        try
        {
            SteamUserStats.AddStat(stat, added);
            SteamUserStats.StoreStats();
        }
        catch (Exception e)
        {
            Debug.Log($"steam add stat error : {e}");
        }
    }

    public static void MaxStatInt(string stat, int value)
    {
        if (!Instance) return;

        try
        {
            // Keeps the larger value: a stored 7 with value 5 stays 7, while value 9 stores 9.
            var oldValue = SteamUserStats.GetStatInt(stat);
            SteamUserStats.SetStat(stat, Mathf.Max(oldValue, value));
            SteamUserStats.StoreStats();
        }
        catch (Exception e)
        {
            Debug.Log($"steam max stat error : {e}");
        }
    }
}
