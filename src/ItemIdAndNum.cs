/*
 * A serializable id-and-count pair, copied from an ItemCfgAndNum snapshot.
 */
using System;

[Serializable]
public class ItemIdAndNum
{
    public int id;
    public int num;
    public ItemIdAndNum(ItemCfgAndNum cfgNum)
    {
        id = cfgNum.cfg.id;
        num = cfgNum.num.Value;
    }

    public ItemIdAndNum()
    {
    }
}
