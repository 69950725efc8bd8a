/*
 * Each frame sets the sorting order to minus the rounded foot height times 16, so lower objects
 * draw in front: y=1.5 gives -24, y=-2 gives 32.
 */
using UnityEngine;

public class DynamicSortOrder : MonoBehaviour
{
    public UnityEngine.Rendering.SortingGroup sortingGroup;
    public SpriteRenderer sp;
    public Transform footPt;
    // Update is called once per frame
    void Update()
    {
        if (sortingGroup != null)
        {
            sortingGroup.sortingOrder = Mathf.RoundToInt(footPt.position.y * 16) * -1;
        }
        if(sp != null)
        {
            sp.sortingOrder = Mathf.RoundToInt(footPt.position.y * 16) * -1;
        }
    }
}
