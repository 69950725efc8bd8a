/*
 * Configures daily login rewards, one entry per day, each with a gold amount and a flag for one
 * extra weapon frame; day numbers are 1-based.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using DG.Tweening;

[Serializable]
public class OneDayPrize
{
    public int gold;
    public bool weaponFrame;
}

[CreateAssetMenu(fileName = "LoginPrizeCfg", menuName = "Data/LoginPrizeCfg", order = 0)]
public class LoginPrizeCfg : ScriptableObject
{
    public OneDayPrize[] prizes;
    public int initWeaponFrame = 2;
    public int GetInitGold(int day)
    {
        // Day 1 reads index 0, and a day past the list uses the last entry, e.g. 5 prizes and day
        // 9 gives index 4; day must be at least 1.
        var index = Mathf.Min(prizes.Length - 1, day - 1);
        return prizes[index].gold;
    }

    public int GetInitWeaponFrameNum(int day)
    {
        // Adds one frame per flagged entry among the first day entries, e.g. initWeaponFrame 2,
        // day 3, flags on days 1 and 3 gives 4.
        var dayCount = Mathf.Min(prizes.Length, day);
        var frameNum = initWeaponFrame;
        for (int i = 0; i < dayCount; i++)
        {
            if (prizes[i].weaponFrame)
            {
                frameNum += 1;
            }
        }
        Debug.Log("GetInitWeaponFrameNum " + frameNum);
        return frameNum;
    }

    /// <summary>
    /// Returns the index of the entry that grants the targetCount-th frame, or 0 when fewer entries
    /// are flagged.
    /// </summary>
    public int GetFramePrizeIndex(int targetCount)
    {
        var count = 0;
        for (int i = 0; i < prizes.Length; i++)
        {
            var config = prizes[i];
            if (config.weaponFrame)
            {
                count++;
                if (count == targetCount)
                {
                    return i;
                }
            }
        }
        return 0;
    }
}
