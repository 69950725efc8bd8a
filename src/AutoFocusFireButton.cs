/*
 * Polls the Fire1 button each frame while the game state is InLevel and mirrors its press and
 * release into the shared firePress flag.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// 自动锁定的时候手动攻击
/// </summary>
public class AutoFocusFireButton : MonoBehaviour
{
    public GameStatus gameStatus;
    public BoolValue firePress;

    // Update is called once per frame
    void Update ()
    {
        if(gameStatus.gameState.Value == GameState.InLevel)
        {
            // Checking the flag first means each transition notifies subscribers once, even if
            // another source already set the flag.
            if (CnControls.CnInputManager.GetButtonDown("Fire1") && !firePress.prop.Value)
            {
                firePress.prop.SetValueAndForceNotify(true);
            }
            else if(CnControls.CnInputManager.GetButtonUp("Fire1") && firePress.prop.Value)
            {
                firePress.prop.SetValueAndForceNotify(false);
            }
        }
    }
}
