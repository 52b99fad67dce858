/*
 * Keeps the last cleared single-player stage across runs by moving it between PlayerPrefs and a
 * file. Save reads the value from PlayerPrefs, binary-serializes a small record in memory and
 * writes the bytes out. Load reads the file back, deserializes it through a binder that admits
 * only that record type, and stores the value in PlayerPrefs again. Failures while loading are
 * logged, not thrown.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using System.IO.IsolatedStorage;
using UnityEngine.SceneManagement;

// ローカルセーブ用スクリプト
public class SaveLoadManager {

    /// <summary>
    /// PlayerPrefs key for the stage value that Save and Load copy between PlayerPrefs and the
    /// file.
    /// </summary>
    public static readonly string CLEAR_SINGLE_STAGE_PREF_KEY = "clearSingleStage";
    public static readonly string SINGLE_DEAD_CNT_PREF_KEY    = "clearSingleDead";
    public static readonly string SINGLE_BALLS_PREF_KEY       = "clearSingleBalls";

    [Serializable]
    class SushiSaveData
    {
        public int version;
        public int lastlevel;
    }

    // セーブデータの型以外の復元を拒否する
    private sealed class SushiSaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Any name other than the record's full type name throws, so deserialization stops before
        /// any other type can be created.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SushiSaveData).FullName)
            {
                return typeof(SushiSaveData);
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    /// <summary>
    /// 保存の必要性を検知したときに保存し、クラウドセーブするか
    /// </summary>
    public enum SaveReason
    {
        Quit,                     // アプリ終了直前
        SaveBeforeCloudSave,      // クラウドセーブ直前
        Coupon,                   // ゲームクリア画面で
        Pause,                    // CATS画面に遷移したとき
    }

    private static readonly int LatestVersion = 1;

    // local save
    private static string SaveFileName
    {
        get
        {
            // The first entry of PlatformSaveUtil's list names the file, and saving, loading and
            // deleting all share this path.
            return Path.Combine(Application.persistentDataPath, PlatformSaveUtil.localSaveFileList[0]);
        }
    }
    /// <summary>
    /// Deletes the file and reloads the main menu scene; the PlayerPrefs values stay as they are.
    /// </summary>
    internal static void DeleteSaveFileAndReloadScene() {
        File.Delete(SaveFileName);
        SceneManager.LoadScene("mainmenu");
    }

    public static void Save(SaveReason sr)
    {
        SushiSaveData ss = new SushiSaveData();
        // GetInt returns 0 for a key that was never set, so a fresh install saves 0.
        ss.lastlevel = PlayerPrefs.GetInt(CLEAR_SINGLE_STAGE_PREF_KEY);
        Debug.LogFormat("Save lastlevel = {0}", ss.lastlevel);

        BinaryFormatter bf = new BinaryFormatter(); // メモリ上でバイナリデータに対応するために必要
        MemoryStream ms = new MemoryStream(); // fsだと書き込み時に別スレッドからのアクセスが禁止されて落ちる
        bf.Serialize(ms, ss); // メンバの情報をバイナリに変換（シリアライズ）
        // メモリのバイナリデータをファイルに書き込み
        byte[] results = ms.ToArray();
        // File.Create replaces any existing file, so each save overwrites the previous one
        // entirely.
        using (FileStream fs = File.Create(SaveFileName))
        {
            fs.Write(results, 0, results.Length);
        }
    }

    // ジェネリック型のClampメソッド
    public static T Clamp<T>(T val, T min, T max) where T : IComparable<T>
    {
        // Example: Clamp(7, 1, 5) returns 5, Clamp(0, 1, 5) returns 1, and Clamp(3, 1, 5) returns
        // 3.
        if (val.CompareTo(min) < 0) return min;
        else if (val.CompareTo(max) > 0) return max;
        else return val;
    }
    public static void Load()
    {

        try
        {
            Debug.Log("Clould Load check");
            MemoryStream ms = new MemoryStream(); // fsだと読み込み時に別スレッドからのアクセスが禁止されて落ちる
            BinaryFormatter bf = new BinaryFormatter(); // メモリ上でバイナリデータを扱うために必要
            bf.Binder = new SushiSaveDataBinder();
            byte[] results = File.ReadAllBytes(SaveFileName);
            ms.Write(results, 0, results.Length);

            // Writing leaves the stream at its end, so without this rewind Deserialize would find
            // nothing to read.
            ms.Position = 0; // 再生場所

            SushiSaveData ss = bf.Deserialize(ms) as SushiSaveData; // 逆シリアライズしてSushiSaveDataにキャスト
            int lastlevel = ss.lastlevel;
            PlayerPrefs.SetInt(CLEAR_SINGLE_STAGE_PREF_KEY, lastlevel);
            PlayerPrefs.Save();
            Debug.LogFormat("Load lastlevel = {0}", lastlevel);
        }
        catch (FileNotFoundException e)
        {
            // A missing file leaves PlayerPrefs unchanged and is logged only as information.
            Debug.LogFormat("Load: Save file not found: {0}", e.ToString());
        }
        catch (IsolatedStorageException e)
        {
            Debug.LogFormat("Load: Save file not found: {0}", e.ToString());
        }
        catch (Exception e)
        {
            // Other failures, such as a type rejected by the binder, are logged as errors and also
            // leave PlayerPrefs unchanged.
            Debug.LogErrorFormat("Load: Unknown exception thrown: {0}", e.ToString());
        }
    }
}
