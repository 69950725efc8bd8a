/*
 * The list of item assets: it builds their pools and looks up an item by id.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "ItemDic", menuName = "Item/ItemDic", order = 0)]
public class ItemDic : ScriptableObject
{
    public ItemCfg[] cfgs;

    public void Init()
    {
        for (int i = 0; i < cfgs.Length; i++)
        {
            cfgs[i].InitPool();
        }
    }

    public ItemCfg GetCfg(int id)
    {
        for (int i = 0; i < cfgs.Length; i++)
        {
            // Returns the first asset with a matching id, and null if none match.
            if (cfgs[i].id == id) return cfgs[i];
        }

        return null;
    }
}
