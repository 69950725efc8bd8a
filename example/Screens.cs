// The screens' part of the main scene: settings labels and mute toggles, guide texts, the language logo and
// fonts, the loading cover, the player's sort order and the pet, as the scene file would hold them.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Screens
{
    /// <summary>
    /// Adds the screens' parts under root before the scene is activated.
    /// </summary>
    public static void Build(Transform root, I18n i18n)
    {
        var ui = root.Find("GameUI").GetComponent<GameUI>();
        var set = ui.pauseCanvas.GetComponentInChildren<SettingUIMobile>(true);
        var main = root.Find("MainManager").GetComponent<MainManager>();
        main.fixJoyStickValue = set.fixJoyStickValue;
        main.handFocusValue = set.handFocusValue;
        main.enable8dirValue = set.enable8dirValue;

        // A font for each language, set by SettingUITextPro and SettingUITextProOnly.
        foreach (var l in i18n.langs)
        {
            l.font = MainScene.Asset<TMP_FontAsset>();
            l.font.name = l.language + " font";
        }

        // Settings: mute toggles (on: sound), and a label by each control, translated by SettingUITextPro.
        var s = set.transform;
        MainScene.Tog(s, "MusicOn", set.OnMusicToggle, true);
        MainScene.Tog(s, "SfxOn", set.OnSfxToggle, true);
        foreach (var (name, key) in new[] { ("Music", "Music"), ("Sfx", "Effects"), ("MusicOn", "Music"), ("SfxOn", "Effects"),
            ("FixJoystick", "FixJoystick"), ("AutoFocus", "AutoFocus"), ("Dir8", "Dir8") })
            MainScene.Tmp(s.Find(name), "Label", key);
        set.gameObject.AddComponent<SettingUITextPro>();

        // The guide: a text on each step, translated by SettingUIText; the next button shows a second into a step.
        var steps = ui.guide.steps;
        MainScene.Label(steps[0].transform, "Text", "GuideMove");
        MainScene.Label(steps[1].transform, "Text", "GuideFire");
        foreach (var step in steps) step.AddComponent<SettingUIText>();
        ui.guide.nextButton.gameObject.SetActive(false);

        ui.infoCanvas.transform.Find("TopBar").gameObject.AddComponent<SettingUITextProOnly>();

        // The menu's logo in the device language.
        var logo = MainScene.Add<I18nSwitch>(root.Find("Menu"), "Logo");
        logo.enObj = MainScene.Node(logo.transform, "En");
        logo.cnObj = MainScene.Node(logo.transform, "Cn");
        logo.cntcObj = MainScene.Node(logo.transform, "CnTc");

        // The loading cover is clear until a map change.
        ui.transform.Find("Loading/Cover").GetComponent<Image>().color = new Color(0, 0, 0, 0);

        // Characters draw by their feet: the player and the pet.
        var player = root.Find("Player").GetComponent<PlayerControl>();
        SortByFeet(player.gameObject);
        var pet = MainScene.Go<FollowBehavior>(root, "Pet");
        pet.cfg = MainScene.Asset<FollowCfg>();
        pet.gameObject.AddComponent<SpriteRenderer>().sprite = Maps.Blank(16, 16);
        SortByFeet(pet.gameObject);
        // A pet appears at the player when it is placed.
        pet.gameObject.AddComponent<FollowPosGrpOnEnable>().posStream = player.playerGrp;
        var petItem = main.itemDic.cfgs.OfType<PetItemCfg>().First();
        petItem.petCfg = MainScene.Asset<PetCfg>();
        petItem.petCfg.petPrefab = EngineLoop.MakePrefab(pet);
    }

    static void SortByFeet(GameObject g)
    {
        var d = g.AddComponent<DynamicSortOrder>();
        d.sp = g.GetComponent<SpriteRenderer>();
        d.footPt = MainScene.Go<Transform>(g.transform, "Foot");
        d.footPt.localPosition = new Vector3(0, -0.4f, 0);
    }
}
