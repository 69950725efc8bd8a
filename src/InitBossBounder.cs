/*
 * On Start, passes the top-left and bottom-right objects to the Init of the matching PositionValue
 * assets.
 */
using UnityEngine;

public class InitBossBounder : MonoBehaviour {


	public PositionValue Boss1TopLeft;
	public PositionValue Boss1BottomRight;

	public GameObject topleft;
	public GameObject bottomRight;
	
	// Use this for initialization
	void Start () {
		Boss1TopLeft.Init(topleft);
		Boss1BottomRight.Init(bottomRight);
	}

}
