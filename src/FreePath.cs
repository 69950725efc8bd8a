/*
 * Serialized path settings: a closed flag, a DOTween path type and node positions, starting with
 * two nodes six units apart.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FreePath : MonoBehaviour
{
    public bool isClose;
    public PathType pathType = PathType.CatmullRom;
    public List<Vector3> nodes = new List<Vector3> { new Vector3(-3, 0, 0), new Vector3(3, 0, 0) };
}
