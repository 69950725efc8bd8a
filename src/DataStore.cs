/*
 * Holds persistent save data as a ScriptableObject, stored as encrypted JSON in a versioned file.
 * LoadFromJSONorDefault must run first: it builds the static instance from the saved file, or from
 * a clone of the template asset, and then derives the finish ratio from finishRound. SaveDatas
 * snapshots the player's level, exp, money, chapter, travel count, items, weapons and pet into
 * flat id/num pairs and writes the file at once. The settings savers write only when a value has
 * changed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "DataStore", menuName = "Data/DataStore", order = 0)]
public class DataStore : ScriptableObject {
    private static DataStore _instance;
    /// <summary>
    /// Appended to the file name, so changing it makes loads look for a different file and earlier
    /// saves are no longer read.
    /// </summary>
    private static string version = "_3";
    public int finishRound;
    /// <summary>
    /// Private, so JsonUtility does not save it; SetFinishRatio recomputes it after every load.
    /// </summary>
    private float _finishRatio = 1;
    public int level;
    public int exp;
    public int money;
    public int chapterNum;
    public int travelTime;
    public bool handFocusValue;
    public bool fixJoyValue;
    public bool enable8dirValue;
    /// <summary>
    /// Items, weapons and the pet share this one array and are told apart only by id.
    /// </summary>
    public ItemIdAndNum[] itemIdNumArray;

    public void SaveDatas(LevelModel levelModel, PlayerControl player) {
        level = player.cfgCtrl.playerLevel.Value;
        exp = player.cfgCtrl.playerExp.Value;
        money = player.playerMoney.Value;
        chapterNum = levelModel.chapterNum.Value;
        travelTime = levelModel.travelBossCount.Value;
        var entries = new List<ItemIdAndNum>();
        // One entry per value in the item dictionary, each built by the ItemIdAndNum constructor.
        entries.AddRange(player.playerItem.itemCountDic.Select(x => new ItemIdAndNum(x.Value)));
        for (var i = 0; i < player.weaponManager.weaponList.Count; i++) {
            var weapon = player.weaponManager.weaponList[i];
            var weaponEntry = new ItemIdAndNum();
            weaponEntry.id = weapon.cfg.id;
            weaponEntry.num = weapon.num.Value;
            entries.Add(weaponEntry);
        }
        // The pet is always appended as the last entry, even when its count is zero.
        var petEntry = new ItemIdAndNum();
        petEntry.id = player.playerItem.petItemCfg.id;
        petEntry.num = player.playerItem.petNum;
        entries.Add(petEntry);
        this.itemIdNumArray = entries.ToArray();
        Debug.Log("DataStore SaveDatas chapter " + chapterNum + " travel " + travelTime + " level " + level + " exp " + exp + " money " + money);
        SaveToJSON();
    }
    public void SaveAtFinish(LevelModel levelModel, PlayerControl player) {
        // The ratio is not recomputed here; the new round count takes effect in it on the next
        // load.
        finishRound++;
        SaveDatas(levelModel, player);
    }

    public void SaveSetting(bool fixjoy, bool handFocus, bool dir8) {
        // Writes to disk only when at least one of the three values differs from the stored one.
        if (handFocusValue != handFocus || fixJoyValue != fixjoy || enable8dirValue != dir8) {
            handFocusValue = handFocus;
            fixJoyValue = fixjoy;
            enable8dirValue = dir8;
            SaveToJSON();
        }
    }

    public void SaveAutoFocusSetting(bool handFocus) {
        if (handFocusValue != handFocus) {
            handFocusValue = handFocus;
            SaveToJSON();
        }
    }

    public float finishRoundRatio {
        get {
            return _finishRatio;
        }
        // A value set here lasts only for the session, because the field is not serialized.
        set {
            this._finishRatio = value;
        }
    }

    void SetFinishRatio() {
        // Float division counts odd rounds by halves: finishRound 0 gives 1, 1 gives 1 + ln 1.5 ≈
        // 1.41, and 2 gives 1 + ln 2 ≈ 1.69.
        _finishRatio = 1f + Mathf.Log(finishRound / 2f + 1);
    }

    public static DataStore Instance {
        get {
            // Unity's null check also treats a destroyed instance as missing; FindObjectsOfTypeAll
            // can return any loaded DataStore, including the template asset, if loading hasn't
            // run.
            if (!_instance) {
                _instance = Resources.FindObjectsOfTypeAll<DataStore>().FirstOrDefault();
            }

            return _instance;
        }
    }

    public static void LoadFromJSONorDefault(DataStore template) {
        string savedDataPath = Utility.SavedDataPath("DataStore" + version);

        if (File.Exists(savedDataPath)) {
            LoadFromJSON(savedDataPath);
        }
        else {
            Debug.Log("LoadDefault , file not exist" + savedDataPath);
            InitializeFromDefault(template);
        }
        if (_instance != null) {
            _instance.SetFinishRatio();
        }
    }

    private static void InitializeFromDefault(DataStore settings) {
        _instance = Instantiate(settings);
        // HideAndDontSave keeps the runtime copy out of the hierarchy and away from scene unloads
        // and asset saving.
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    private static void LoadFromJSON(string path) {
        Debug.Log("LoadFromJSON " + path);
        if (_instance) {
            // Destroys the previous copy so only one runtime instance exists.
            DestroyImmediate(_instance);
        }
        _instance = CreateInstance<DataStore>();
        string data = File.ReadAllText(path);
        // The same call decodes here and encodes in SaveToJSON.
        string content = EncryptorDecryptor.EncryptDecrypt(data);
        // Fields absent from the file keep the values CreateInstance gave them.
        JsonUtility.FromJsonOverwrite(content, _instance);
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    public void SaveToJSON() {
        string savedDataPath = Utility.SavedDataPath("DataStore" + version);
        Debug.LogFormat("Saving DataStore to {0}", savedDataPath);
        string json = JsonUtility.ToJson(this);
        string encrypted = EncryptorDecryptor.EncryptDecrypt(json);
        FileInfo fileInfo = new FileInfo(savedDataPath);
        // Creates the save directory if it does not exist, so the first write does not fail.
        fileInfo.Directory.Create();
        File.WriteAllText(savedDataPath, encrypted);
    }
}
