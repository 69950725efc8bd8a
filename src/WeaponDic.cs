using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WeaponDic", menuName = "Item/WeaponDic", order = 0)]
public class WeaponDic : ScriptableObject
{
    public WeaponCfg[] cfgs;

    public void Init()
    {
        for (int i = 0; i < cfgs.Length; i++)
        {
            cfgs[i].InitPool();
        }
    }

    /// <summary>
    /// First match by id; null when not found.
    /// </summary>
    public WeaponCfg GetCfg(int id)
    {
        for (int i = 0; i < cfgs.Length; i++)
        {
            if (cfgs[i].id == id) return cfgs[i];
        }
        return null;
    }
}
