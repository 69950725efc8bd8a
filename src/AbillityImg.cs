using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The icon of an eaten item flying to its place on the HUD, hidden when it arrives.
/// </summary>
public class AbillityImg : MonoBehaviour
{
    public float duration = 0.5f;
    Coroutine flying;

    /// <summary>
    /// Starts from the current anchored position; a new call restarts the flight.
    /// </summary>
    public void Init(ItemCfg cfg, Vector2 targetAnchorPos)
    {
        GetComponent<Image>().sprite = cfg.icon;
        if (flying != null) StopCoroutine(flying);
        flying = StartCoroutine(Fly(targetAnchorPos));
    }

    IEnumerator Fly(Vector2 target)
    {
        var rect = GetComponent<RectTransform>();
        var start = rect.anchoredPosition;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            rect.anchoredPosition = start + (target - start) * (t / duration);
            yield return null;
        }
        rect.anchoredPosition = target;
        flying = null;
        gameObject.SetActive(false);
    }
}
