/*
 * Awake clears the shared eat value and then subscribes to it, so each non-null item config set
 * later sends the single flying image from a fixed start toward targetAnchorPos.
 */
using UnityEngine;
using UniRx;

public class AbillityImgPool : MonoBehaviour
{
    public AbillityImg flyImg;
    public ItemCfgValue eatItemCfgValue;

    public Vector2 targetAnchorPos;
    Vector2 initPos;
    void Awake()
    {
        // Cleared before subscribing so that a config left in the shared asset does not fly an
        // image as soon as the subscription starts.
        eatItemCfgValue.prop.Value = null;
        eatItemCfgValue.prop
        .Where(c => c != null)
        .Subscribe(c =>
        {
            ShowEat(c, targetAnchorPos);
        }).AddTo(this);

        // Screen.width / 2 uses integer division. For example, a 1080x1920 screen gives (640,
        // -860).
        initPos = new Vector2(Screen.width / 2 +100, -Screen.height/2 +100);
    }

    public void ShowEat(ItemCfg cfg, Vector2 targetPos)
    {
        flyImg.gameObject.SetActive(true);
        flyImg.GetComponent<RectTransform>().anchoredPosition = initPos;
        flyImg.Init(cfg,targetPos);
    }
}
