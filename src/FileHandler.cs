/*
 * Wraps file operations so callers pass names relative to Application.persistentDataPath, and
 * routes typed preference reads and writes to Unity PlayerPrefs. InitPrefsObject separately loads
 * a "prefs" file as a JSON string-to-string map into the static Prefs dictionary, once. The
 * PlayerPrefs accessors do not read or write that dictionary.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class FileHandler {
    static Dictionary<string, string> Prefs;

    /// <summary>
    /// Joins the name onto the persistent data folder; a name containing subfolders resolves inside
    /// it.
    /// </summary>
    static string GetPath(string fileName) => Path.Combine(Application.persistentDataPath, fileName);

    public static bool Exists(string fileName) => File.Exists(GetPath(fileName));
    public static void Copy(string src, string dest, bool overwrite) => File.Copy(GetPath(src), GetPath(dest), overwrite);
    public static Stream OpenRead(string fileName) => File.OpenRead(GetPath(fileName));
    public static Stream OpenWrite(string fileName) => File.OpenWrite(GetPath(fileName));
    public static void Delete(string fileName) => File.Delete(GetPath(fileName));
    public static DateTime GetLastWriteTime(string fileName) => File.GetLastWriteTime(GetPath(fileName));
    public static void WriteAllBytes(string fileName, byte[] bytes) => File.WriteAllBytes(GetPath(fileName), bytes);
    public static byte[] ReadAllBytes(string fileName) => File.ReadAllBytes(GetPath(fileName));
    /// <summary>
    /// Directory.GetFiles returns full paths, not the bare names the other methods here expect.
    /// </summary>
    public static string[] GetFiles(string searchPattern)
        => Directory.GetFiles(Application.persistentDataPath, searchPattern);

    static void InitPrefsObject() {
        // Prefs is loaded at most once; later calls keep the dictionary already in memory.
        if (Prefs != null) return;

        byte[] bytes = ReadAllBytes("prefs");
        if (bytes == null) {
            Prefs = new();
            return;
        }

        // The file's bytes are decoded as UTF-8 and must hold a JSON object whose values are all
        // strings.
        Prefs = JsonConvert.DeserializeObject<Dictionary<string, string>>(Encoding.UTF8.GetString(bytes));
    }

    /// <summary>
    /// Flushes pending PlayerPrefs changes to storage immediately instead of waiting for Unity's
    /// own save.
    /// </summary>
    public static void SavePrefsObject() {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Missing keys return the given default, an empty string unless overridden.
    /// </summary>
    public static string GetPrefsString(string key, string defaultValue = "") {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetPrefsString(string key, string value) {
        PlayerPrefs.SetString(key, value);
    }

    public static float GetPrefsFloat(string key, float defaultValue = 0.0f) {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetPrefsFloat(string key, float value) {
        PlayerPrefs.SetFloat(key, value);
    }

    public static int GetPrefsInt(string key, int defaultValue = 0) {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetPrefsInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
    }
}
