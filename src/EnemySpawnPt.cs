/*
 * Puts its configured enemy at this object's position when PutOn is called; with no enemy set, it
 * does nothing.
 */
using UnityEngine;

public class EnemySpawnPt : MonoBehaviour, IPutable {

	public EnemyCfg enemy;

	public void PutOn (MapManager map) {
		if( enemy != null )
		{
			enemy.PutEnemy (transform.position, map);
		}
	}
}
