/*
 * Configures a pet item: its effect ratio equals the item count, and eating it records the pet
 * count on the player and spawns one pet per unit when petCfg is set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PetItemCfg", menuName = "Item/PetItemCfg", order = 0)]
public class PetItemCfg : ItemCfg {
    public int amount;
    public PetCfg petCfg;
    public override float EffectRatio(int itemCount) {
        return itemCount;
    }

    public override void OnEatItem(PlayerControl player, int num) {
        player.GetComponent<PlayerItem>().SetPetNum(num);
        if (petCfg != null) {
            // For example, num 3 calls PutPet three times.
            for (var i = 0; i < num; i++) petCfg.PutPet(player);
        }
    }

    public override void OnReset() {
        base.OnReset();
    }
}
