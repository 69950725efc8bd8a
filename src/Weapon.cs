using System;
using UniRx;

/// <summary>
/// A weapon the player holds; num is its level.
/// </summary>
[Serializable]
public class Weapon
{
    public WeaponCfg cfg;
    public IntReactiveProperty num = new IntReactiveProperty(1);
    public float fireInterval;
}
