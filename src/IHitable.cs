/// <summary>
/// Anything a weapon can damage: the player and the enemies.
/// </summary>
public interface IHitable
{
    void OnHit(float damage);
}
