using UnityEngine;

/// <summary>
/// Shows one star prefab under this transform per finished round. A count of zero or less spawns
/// none.
/// </summary>
public class FinishStar : MonoBehaviour
{
    public GameObject starPrefab;
    public void Show(int count)
    {
        // The stars of an earlier visit go first.
        foreach (Transform star in transform) Destroy(star.gameObject);
        for(var i = 0;i<count;i++)
        {
            ShowOne();
        }
    }

    void ShowOne()
    {
        var star = GameObject.Instantiate(starPrefab);
        // worldPositionStays is false so the star keeps its prefab layout under the parent.
        star.transform.SetParent(transform,false);
    }
}
