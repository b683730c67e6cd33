using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Keeps the asset bundle configs between runs, in a save file written like the game's own.
/// </summary>
public static class AssetBundleConfigSaveLoad
{
    private static string _saveFile = "/stAssetBundleConfig.gd";

    /// <summary>
    /// Null when nothing has been saved yet.
    /// </summary>
    public static Dictionary<Locale, AssetBundleConfigData> GetSavedData()
    {
        string path = Application.persistentDataPath + _saveFile;
        if (!File.Exists(path))
        {
            return null;
        }

        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveLoad.SaveGameBinder();
        using (FileStream stream = File.Open(path, FileMode.Open))
        {
            return (Dictionary<Locale, AssetBundleConfigData>)bf.Deserialize(stream);
        }
    }

    public static void SaveData(Dictionary<Locale, AssetBundleConfigData> data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (FileStream stream = File.Create(Application.persistentDataPath + _saveFile))
        {
            bf.Serialize(stream, data);
        }
    }
}
