using UnityEngine;
using UniRx;

[CreateAssetMenuAttribute(fileName = "IncreaseMaxHpCfg", menuName = "Item/IncreaseMaxHpCfg", order = 0)]
public class IncreaseMaxHpCfg : ItemCfg
{
    public float effectRatio = 0.2f;
    public float nextRatio = 0.1f;
    public float maxRatio = 1f;
    public override void Init(PlayerItem player)
    {
        player.itemDic[typeof(IncreaseMaxHpCfg)] = this;
    }
    public override float EffectRatio(int itemCount)
    {
        // Clamped to maxRatio, so max HP rises by at most that share of the base hp.
        return Mathf.Clamp(effectRatio + nextRatio * (itemCount - 1), 0, maxRatio);
    }

    public override void OnAdd(PlayerItem player, int count)
    {
        var ctrl = player.GetComponent<PlayerControl>();
        // The bonus is a share of the configured base hp and not of the current max, so repeated
        // OnAdd calls do not stack.
        ctrl.playerMaxHP.Value = ctrl.playerConfigValue.Value.hp * (1 + EffectRatio(count));
    }

    public override string EffectStr(PlayerConfig config, int count)
    {
        return Mathf.RoundToInt(config.hp * EffectRatio(count)).ToString();
    }
}
