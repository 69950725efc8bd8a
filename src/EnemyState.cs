/// <summary>
/// Moving, cooling and taking hits need active; sleep is a stun; dead is set once at death.
/// </summary>
public enum EnemyState
{
    active,
    sleep,
    dead
}
