/*
 * Frame cell whose only job is to show a caption passed to Init.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class WeaponFrameOnUI : MonoBehaviour
{
    public TextMeshProUGUI txt;

    public void Init(string textStr)
    {
        txt.text = textStr;
    }

}
