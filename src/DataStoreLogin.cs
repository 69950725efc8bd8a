/*
 * Keeps the persistent login record, loaded and saved like DataStore: encrypted JSON in a
 * versioned file, with a static instance built from that file or from a clone of the template.
 * CheckDayPass compares the calendar day of a timestamp string with the stored last-login day. On
 * a later day it records the new day, increments loginDayCount and saves at once. SaveInitData
 * stores the starting gold and the weapon frame count the same way.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "DataStoreLogin", menuName = "Data/DataStoreLogin", order = 0)]
public class DataStoreLogin : ScriptableObject {
    private static DataStoreLogin _instance;
    private static string version = "_0";
    public int weaponFrameNum = 2;
    public string lastLoginDayStr = "2018-07-26";
    public int loginDayCount;
    public int initGold;
    /// <summary>
    /// Both strings go through DateTime.Parse with the current culture and throw FormatException if
    /// they can't be parsed. The method returns true at most once per calendar day: with a stored
    /// midnight of day D, input D 15:00 gives false and D+1 00:05 gives true.
    /// </summary>
    public bool CheckDayPass(string dateTime) {
        DateTime now = DateTime.Parse(dateTime);
        DateTime today = ResetTimeToStartOfDay(now);
        DateTime last = DateTime.Parse(lastLoginDayStr);

        Debug.Log("saved day" + lastLoginDayStr);
        Debug.Log("start day " + today);
        if (today > last) {
            // Stored with the culture-dependent ToString format and parsed back on the next call.
            lastLoginDayStr = today.ToString();
            loginDayCount++;
            SaveToJSON();
            return true;
        }
        return false;
    }

    public void SaveInitData(int gold, int weaponFrameNum) {
        this.initGold = gold;
        this.weaponFrameNum = weaponFrameNum;
        SaveToJSON();
    }

    /// <summary>
    /// Keeps only the date part, so every time within one day maps to the same value.
    /// </summary>
    public static DateTime ResetTimeToStartOfDay(DateTime dateTime) {
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0, 0);
    }

    public static DataStoreLogin Instance {
        get {
            // Same lookup as DataStore: it falls back to any loaded DataStoreLogin, including the
            // template, when loading hasn't run.
            if (!_instance) {
                _instance = Resources.FindObjectsOfTypeAll<DataStoreLogin>().FirstOrDefault();
            }

            return _instance;
        }
    }
    public static void LoadFromJSONorDefault(DataStoreLogin template) {
        string savedDataPath = Utility.SavedDataPath("DataStoreLogin" + version);

        if (File.Exists(savedDataPath)) {
            LoadFromJSON(savedDataPath);
        }
        else {
            Debug.Log("LoadDefault , file not exist" + savedDataPath);
            InitializeFromDefault(template);
        }
    }

    private static void InitializeFromDefault(DataStoreLogin settings) {
        _instance = Instantiate(settings);
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    private static void LoadFromJSON(string path) {
        Debug.Log("LoadFromJSON " + path);
        if (_instance) {
            DestroyImmediate(_instance);
        }
        _instance = CreateInstance<DataStoreLogin>();
        string data = File.ReadAllText(path);
        string content = EncryptorDecryptor.EncryptDecrypt(data);
        JsonUtility.FromJsonOverwrite(content, _instance);
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    public void SaveToJSON() {
        string savedDataPath = Utility.SavedDataPath("DataStoreLogin" + version);
        Debug.LogFormat("Saving DataStoreLogin to {0}", savedDataPath);
        string json = JsonUtility.ToJson(this);
        string encrypted = EncryptorDecryptor.EncryptDecrypt(json);
        FileInfo fileInfo = new FileInfo(savedDataPath);
        fileInfo.Directory.Create();
        File.WriteAllText(savedDataPath, encrypted);
    }
}
