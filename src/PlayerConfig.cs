using System;

/// <summary>
/// One player level. exp is the cumulative threshold for the next level.
/// </summary>
[Serializable]
public class PlayerConfig
{
    public float damage;
    public float hp;
    public float moveSpeed;
    public float jumpCoolTime;
    public int exp;
}
