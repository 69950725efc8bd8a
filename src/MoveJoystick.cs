/*
 * On every stayStream emission, reads the raw Horizontal and Vertical axes from CnInputManager and
 * pushes them as playerMoveAxis, notifying subscribers even when the input is unchanged.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 玩家移动的虚拟摇杆
/// </summary>
public class MoveJoystick : MonoBehaviour
{
    public GameStatus gameStatus;
    public Vector2Value playerMoveAxis;

    private Vector2 inputDir = Vector2.zero;

    void Start()
    {
        gameStatus.stayStream.Subscribe(_ => { InLevelUpdate(); }).AddTo(this);
    }

    private void InLevelUpdate()
    {
        inputDir.x = CnControls.CnInputManager.GetAxisRaw("Horizontal");
        inputDir.y = CnControls.CnInputManager.GetAxisRaw("Vertical");
        playerMoveAxis.prop.SetValueAndForceNotify(inputDir);
    }
}
