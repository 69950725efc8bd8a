/*
 * Tracks progress as a chapter number and a count of bosses travelled within that chapter;
 * mapLevel follows the chapter's level config. Init must run before use: it derives mapLevel,
 * resets the travel count on every chapter change, and forces chapter 0. ChangeTravelTime advances
 * the count, moves to the next chapter when the config says so, and saves.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelModel", menuName = "Player/LevelModel", order = 0)]
public class LevelModel : ScriptableObject {
    public IntReactiveProperty chapterNum;
    public IntReactiveProperty travelBossCount;
    public OneLevel[] levels;
    public ReactiveProperty<OneLevel> mapLevel;
    public void Init() {
        mapLevel = chapterNum.Select((n => GetLevel(n))).ToReactiveProperty();
        this.chapterNum.Subscribe((c) => OnChapterChange(c));
        chapterNum.SetValueAndForceNotify(0);
    }

    void OnChapterChange(int n) {
        this.travelBossCount.Value = 0;
    }

    OneLevel GetLevel(int chapter) {
        // Clamps out-of-range chapters, so with 3 levels chapter 5 uses index 2, while IsEnd still
        // reports the end.
        var clampC = Mathf.Clamp(chapter, 0, levels.Length - 1);
        return levels[clampC];
    }

    public bool IsEnd() {
        return chapterNum.Value >= levels.Length;
    }

    public void ChangeTravelTime() {
        travelBossCount.Value++;
        if (mapLevel.Value.IsNextChapter(travelBossCount.Value)) {
            // The increment fires OnChapterChange, which resets travelBossCount to 0 before the
            // save below.
            this.chapterNum.Value++;
        }

        DataStore.Instance.SaveDatas(this, MainPlayer.Instance.player);
    }

    public MapManager GetGameMap() {
        return mapLevel.Value.GetMapDoorCfg(travelBossCount.Value).RandomMap();
    }
}
