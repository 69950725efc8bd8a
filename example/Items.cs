// The item parts of the main scene, as the scene file would hold them: one config asset of each item type
// with its effect prefabs (lying on the dungeon maps; enemies drop oil, boxes gold, the bat a rifle), and the
// HUD's item slots.
using System.Linq;
using TMPro;
using UnityEngine;

public static class Items
{
    /// <summary>The walking enemies' layer: the dead bomb's filter takes only it.</summary>
    public const int EnemyLayer = 8;

    /// <summary>
    /// Adds the item configs to dic (their effect prefabs under root); returns the enemies' drop (oil) and the
    /// items lying on the dungeon maps.
    /// </summary>
    public static (ItemCfg oil, ItemCfg[] onMap) Build(Transform root, ItemDic dic, GameStatus status)
    {
        var oil = MainScene.Item<OilCfg>(4, "oil", dic.cfgs[1].itemOnMapPrefab);
        oil.amount = 20;
        var maxHp = Item<IncreaseMaxHpCfg>(dic, 6, "maxhp");
        var speed = Item<IncreaseSpeedCfg>(dic, 7, "speed");
        speed.effectPrefab = Fx<AnimEffect>(root, "SpeedTrail");
        var cure = Item<IncreaseCureCfg>(dic, 10, "cure");
        cure.effectPrefab = Text(root, "CureText");
        var suck = Item<SuckBloodCfg>(dic, 11, "suck");
        suck.effectPrefab = Text(root, "SuckText");
        var stick = Item<StickCfg>(dic, 12, "stick");
        stick.effectPrefab = Fx<AnimEffect>(root, "StickHit");
        var rocket = Item<RocketCfg>(dic, 14, "rocket");
        rocket.rocketPrefab = Fx<RocketEffect>(root, "Rocket");
        rocket.bombPrefab = Fx<AnimEffect>(root, "RocketBomb");
        var net = Item<NetCfg>(dic, 15, "net");
        net.gameStatus = status;
        net.netPrefab = Fx<NetEffect>(root, "Net");
        var bomb = Item<DeadBombCfg>(dic, 16, "bomb");
        bomb.bombPrefab = Fx<AnimEffect>(root, "DeadBomb");
        // The enemies' bodies are triggers, and only enemies may be hit.
        bomb.filter2D = new ContactFilter2D { useTriggers = true, useLayerMask = true, layerMask = 1 << EnemyLayer };
        var all = new ItemCfg[] { Item<KeyItemCfg>(dic, 5, "key"), maxHp, speed, Item<IncreaseBAPCfg>(dic, 8, "attack"),
            Item<IncreaseProtect>(dic, 9, "protect"), cure, suck, stick, Item<StunCfg>(dic, 13, "stun"), rocket, net, bomb };
        // One of each lies on a dungeon map while its spawn spots last, in this order (the food last).
        var onMap = all.Concat(new[] { dic.cfgs[2], dic.cfgs[0] }).ToArray();
        foreach (var c in onMap) c.maxSpawnCount = (c.minSpawnCount = 1) + 1;
        dic.cfgs = dic.cfgs.Concat(new ItemCfg[] { oil }).Concat(all).ToArray();
        return (oil, onMap);
    }

    public static void Slots(GameUI ui, ItemDesValue itemDesc)
    {
        // The HUD's item slots: each slot holds an item that can be dragged onto another slot, and shows its note
        // when clicked.
        ui.itemScroll = MainScene.Add<ItemScroll>(ui.infoCanvas.transform, "ItemScroll");
        ui.itemScroll.itemArray = new ItemOnUI[4];
        var from = MainScene.Asset<DropSlotValue>();
        var dragged = MainScene.Asset<ItemOnUIValue>();
        for (int i = 0; i < 4; i++)
        {
            var slot = MainScene.Add<DropSlot>(ui.itemScroll.transform, "Slot" + i);
            slot.dragFromSlot = from;
            slot.dragItemOnUI = dragged;
            var item = MainScene.Slot<ItemDescOnUI>(slot.transform, "Item", false);
            item.itemDescSignal = itemDesc;
            var drag = item.gameObject.AddComponent<DragItemOnUI>();
            drag.dropSlotValue = from;
            drag.dragItemOnUIValue = dragged;
            slot.SetItem(item);
            ui.itemScroll.itemArray[i] = item;
        }
    }

    static T Item<T>(ItemDic dic, int id, string key) where T : ItemCfg => MainScene.Item<T>(id, key, dic.cfgs[0].itemOnMapPrefab);

    static T Fx<T>(Transform root, string name) where T : Component => EngineLoop.MakePrefab(MainScene.Go<T>(root, name));

    static ItemTextEffect Text(Transform root, string name)
    {
        var t = MainScene.Go<ItemTextEffect>(root, name);
        t.text = MainScene.Go<TextMeshPro>(t.transform, "Text");
        return EngineLoop.MakePrefab(t);
    }
}
