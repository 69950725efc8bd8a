/*
 * On each stayStream emission, fires playerSkillSignal once for every fresh press of the Jump
 * button.
 */
using UnityEngine;
using UniRx;

public class SkillButton : MonoBehaviour
{
    public GameStatus gameStatus;

    public UnitValue playerSkillSignal;

    void Start()
    {
        gameStatus.stayStream.Subscribe(_ => { InLevelUpdate(); }).AddTo(this);
    }

    private void InLevelUpdate()
    {
        if (CnControls.CnInputManager.GetButtonDown("Jump"))
        {
            playerSkillSignal.prop.OnNext(Unit.Default);
        }
    }
}
