using System.IO;
using UnityEngine;

/// <summary>
/// The local save file, and its bytes for the cloud and for bug reports.
/// </summary>
public static class PlatformSaveUtil
{
    // localSaveFileList[0] is the save file under persistentDataPath.
    public static readonly string[] localSaveFileList = { "save.dat" };

    /// <summary>
    /// Saves through SaveLoadManager, then returns the file's bytes.
    /// </summary>
    public static byte[] SerializeSaveData()
    {
        SaveLoadManager.Save(SaveLoadManager.SaveReason.SaveBeforeCloudSave);
        return File.ReadAllBytes(Path.Combine(Application.persistentDataPath, localSaveFileList[0]));
    }
}
