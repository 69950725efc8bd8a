/*
 * Grows the row list until it matches itemDic.cfgs, then fills rows in config order with each
 * item's held count from the local player, or zero for items not held. Rows are never removed, so
 * rows beyond the config count keep whatever they last showed.
 */
using System.Collections.Generic;
using UnityEngine;

//显示全天赋
public class AbillityPanel : MonoBehaviour
{
    public ItemDic itemDic;
    public List<AbillityItem> items;
    public AbillityItem prefab;
    public LocalPlayerValue localPlayer;
    public Transform grid;

    public void Show()
    {
        var countDic = localPlayer.prop.Value.playerItem.itemCountDic;

        // The list only grows. For example, 10 configs and 6 rows instantiate 4 new rows under
        // grid.
        if (items.Count < itemDic.cfgs.Length)
        {
            int addNum = itemDic.cfgs.Length - items.Count;
            for (int i = 0; i < addNum; i++)
            {
                var item = Instantiate<AbillityItem>(prefab);
                item.transform.SetParent(grid, false);
                items.Add(item);
            }
        }

        int index = 0;
        foreach (var c in itemDic.cfgs)
        {
            if (index < items.Count)
            {
                int num = 0;
                if(countDic.ContainsKey(c.id))
                {
                    // The count is read once, from the reactive num value at the moment Show runs.
                    num = countDic[c.id].num.Value; 
                }
                items[index].Init(localPlayer.prop.Value.playerConfigValue.Value, c, num);
                index++;
            }
        }
    }
}
