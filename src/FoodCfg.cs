/*
 * A pickup that heals the player by amount for each unit eaten.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FoodCfg", menuName = "Item/FoodCfg", order = 0)]
public class FoodCfg : ItemCfg
{
    public int amount;
    public override float EffectRatio(int itemCount)
    {
        return itemCount;
    }
    public override void OnEatItem(PlayerControl player, int num)
    {
        // For example, amount 20 with num 3 adds 60 HP.
        player.playerHP.Value += amount * num;
    }
}
