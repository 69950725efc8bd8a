using UnityEngine;

/// <summary>
/// An item slot of the HUD: a click shows the note with its item's name and description (filled for
/// the count held, as the package shows it), a second click on the same slot hides it.
/// </summary>
public class ItemDescOnUI : ItemOnUI
{
    public ItemDesValue itemDescSignal;
    ItemDes des;

    protected override void OnItemClick()
    {
        // Slots not yet given a config ignore clicks.
        if (cfg == null) return;
        var shown = itemDescSignal.count.Value > 0 && itemDescSignal.prop.Value == des;
        if (!shown)
        {
            // A new description each time, since the note skips one equal to the last it showed.
            des = ScriptableObject.CreateInstance<ItemDes>();
            des.nameKey = cfg.nameKey;
            // The note looks its description up as a key; the filled text has no entry, so it shows
            // as it is: the package's description for the count the player holds.
            var player = MainManager.Instance.localPlayer.prop.Value;
            des.desKey = I18n.__(cfg.descKey, cfg.EffectStr(player.playerConfigValue.Value, player.playerItem.Count(cfg)));
            itemDescSignal.prop.Value = des;
        }
        itemDescSignal.count.Value = shown ? 0 : 1;
    }
}
