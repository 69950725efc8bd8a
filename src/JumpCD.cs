/*
 * Shows the jump cooldown: each playerSkillSignal emission empties cdImg and tweens its fill back
 * to 1 over the player's configured jumpCoolTime.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class JumpCD : MonoBehaviour
{
    public UnitValue playerSkillSignal;

    public Image cdImg;

    private float coolTime = 0.3f;

    private void Start()
    {
        cdImg.fillAmount = 1;
        playerSkillSignal.prop.Subscribe(_=>{OnSkill();}).AddTo(this);
        coolTime = MainPlayer.Instance.player.playerConfigValue.Value.jumpCoolTime;
    }

    private void OnSkill()
    {
        cdImg.fillAmount = 0;
        cdImg.DOFillAmount(1,coolTime);
    }

}
