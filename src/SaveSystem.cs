using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the SaveData in use and keeps it as XML under Application.persistentDataPath.
/// </summary>
public static class SaveSystem
{
    static SaveData data;

    /// <summary>
    /// Loaded on first use, since Awake order is not set and GlobalColour may read it first.
    /// </summary>
    public static SaveData Data
    {
        get
        {
            if (data == null)
                Load();
            return data;
        }
    }

    static string FilePath => Path.Combine(Application.persistentDataPath, "save.xml");

    /// <summary>
    /// With no save file yet, a new SaveData with its defaults.
    /// </summary>
    public static void Load()
    {
        if (!File.Exists(FilePath))
        {
            data = new SaveData();
            return;
        }

        using (FileStream stream = File.OpenRead(FilePath))
            data = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(stream);
    }

    public static void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream stream = File.Create(FilePath))
            new XmlSerializer(typeof(SaveData)).Serialize(stream, Data);
    }
}
