// Stand-in for Easy Save 3's ES3, ES3Settings, ES3AutoSaveMgr and ES3PropertiesAttribute (not Easy Save's code): one JSON file per path under Application.persistentDataPath.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using ES3Internal;
using ES3Types;
using UnityEngine;

public static class ES3
{
    public static void Save<T>(string key, T value) => Save(key, value, new ES3Settings());

    public static void Save<T>(string key, T value, string filePath) => Save(key, value, new ES3Settings(filePath));

    /// <summary>Writes the value under key into the settings' file, keeping the file's other keys.</summary>
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        ES3TypeMgr.Init();
        JsonObject file = ES3File.Read(settings) ?? new JsonObject();
        Type declared = typeof(T);
        Type actual = value == null ? declared : value.GetType();
        ES3Type es3Type = ES3TypeMgr.GetOrCreateES3Type(actual, true);
        var entry = new JsonObject
        {
            ["__type"] = ES3TypeMgr.TypeName(actual),
            ["value"] = es3Type.ToJson(value),
        };
        file[key] = entry;
        ES3File.Write(settings, file);
    }

    public static T Load<T>(string key) => Load<T>(key, new ES3Settings());

    public static T Load<T>(string key, string filePath) => Load<T>(key, new ES3Settings(filePath));

    /// <summary>Reads the value under key; throws if the file or the key is missing, as Easy Save does.</summary>
    public static T Load<T>(string key, ES3Settings settings)
    {
        ES3TypeMgr.Init();
        JsonObject file = ES3File.Read(settings);
        if (file == null) throw new FileNotFoundException("File \"" + settings.FullPath + "\" could not be found.");
        if (!(file[key] is JsonObject entry)) throw new Exception("Key \"" + key + "\" was not found in file \"" + settings.FullPath + "\".");
        Type type = typeof(T);
        string typeName = (string)entry["__type"];
        if (typeName != null)
        {
            Type stored = ES3TypeMgr.FindType(typeName);
            if (stored != null && type.IsAssignableFrom(stored)) type = stored;
        }
        return (T)ES3TypeMgr.GetOrCreateES3Type(type, true).FromJson(entry["value"], type);
    }

    public static bool KeyExists(string key) => KeyExists(key, new ES3Settings());

    public static bool KeyExists(string key, string filePath) => KeyExists(key, new ES3Settings(filePath));

    public static bool KeyExists(string key, ES3Settings settings)
    {
        JsonObject file = ES3File.Read(settings);
        return file != null && file.ContainsKey(key);
    }

    public static bool FileExists(string filePath) => File.Exists(new ES3Settings(filePath).FullPath);

    public static void DeleteFile(string filePath)
    {
        string full = new ES3Settings(filePath).FullPath;
        if (File.Exists(full)) File.Delete(full);
    }
}

/// <summary>Where a save goes. A relative path is under Application.persistentDataPath.</summary>
public class ES3Settings
{
    static ES3Settings defaults;
    /// <summary>The project's default settings (the path used when a call names no file). Easy Save keeps them in a
    /// defaults asset of the project; here they are read at first use from Data/ES3Defaults.json under Application.dataPath.</summary>
    public static ES3Settings defaultSettings
    {
        get
        {
            if (defaults == null)
            {
                defaults = new ES3Settings("SaveFile.es3");
                string file = Path.Combine(Application.dataPath, "Data", "ES3Defaults.json");
                if (File.Exists(file)) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), defaults);
            }
            return defaults;
        }
        set { defaults = value; }
    }

    public string path;

    public ES3Settings() { path = defaultSettings.path; }

    public ES3Settings(string path) { this.path = path; }

    public string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
}

/// <summary>The scene component holding Easy Save's auto-save settings.</summary>
public class ES3AutoSaveMgr : MonoBehaviour
{
    public ES3Settings settings = new ES3Settings("AutoSave.es3");
}

/// <summary>Lists the member names an ES3UserType reads and writes.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class ES3PropertiesAttribute : Attribute
{
    public readonly string[] members;
    public ES3PropertiesAttribute(params string[] members) { this.members = members; }
}

namespace ES3Internal
{
    internal static class ES3File
    {
        internal static JsonObject Read(ES3Settings settings)
        {
            string full = settings.FullPath;
            if (!File.Exists(full)) return null;
            string text = File.ReadAllText(full);
            if (string.IsNullOrWhiteSpace(text)) return new JsonObject();
            return JsonNode.Parse(text) as JsonObject ?? new JsonObject();
        }

        internal static void Write(ES3Settings settings, JsonObject file)
        {
            string full = settings.FullPath;
            string dir = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string tmp = full + ".tmp";
            File.WriteAllText(tmp, file.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, full, true);
        }
    }
}
