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
        var w = _player.weaponManager.weapon.Value;
        if (w != null) w.fireInterval *= 0.8f;
    }
}
