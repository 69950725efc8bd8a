/*
 * A speed item that scales the player's base move speed by the stacked ratio and attaches one
 * trail effect to the player. OnAdd applies the speed and creates the trail, and OnReset removes
 * it.
 */
using System;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "IncreaseSpeedCfg", menuName = "Item/IncreaseSpeedCfg", order = 0)]
public class IncreaseSpeedCfg : ItemCfg
{
    public AnimEffect effectPrefab;
    AnimEffect effectInstance;
    public float effectRatio = 1;
    public float nextRatio = 0.5f;
    public float maxRatio = 1f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseSpeedCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        // With the defaults, 1 + 0.5 * (n - 1) is already at least 1, so the clamp keeps it at 1
        // and speed doubles at every stack size.
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount - 1), 0, maxRatio);
    }
    public override void OnAdd(PlayerItem player, int count)
    {
        var pc = player.GetComponent<PlayerControl>();
        // The speed is derived from the base config, so repeated OnAdd calls do not compound.
        pc.m_MoveSpeed = pc.playerConfigValue.Value.moveSpeed * (1 + EffectRatio(count));
        if (effectInstance == null)
        {
            // Parented to the player and created only once while the field is set.
            effectInstance = UnityEngine.Object.Instantiate(effectPrefab, player.transform);
        }
    }

    // The next game starts without the trail.
    public override void OnReset()
    {
        if (effectInstance != null) UnityEngine.Object.Destroy(effectInstance.gameObject);
    }
}
