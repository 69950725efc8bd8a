/// <summary>
/// Debug cheats of the game UI.
/// </summary>
public partial class GameUI
{
    /// <summary>
    /// Key H: the current weapon fires 20% more often.
    /// </summary>
    public void IncreaseAttackpeed()
    {
        var weapon = _player.weaponManager.weapon.Value;
        if (weapon != null) weapon.fireInterval *= 0.8f;
    }
}
