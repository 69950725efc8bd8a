/*
 * Holds two scene object references, which StartShow reads through MainManager to bind timeline
 * tracks.
 */
using UnityEngine;

public class BindObjs : MonoBehaviour
{
    public GameObject mainBrain;
    public GameObject blackBarObj;
}
