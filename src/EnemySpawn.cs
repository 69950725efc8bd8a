/*
 * Places random enemies on grid cells tagged with the swarm difficulty property. A low player
 * level relative to the length of the level list skips more cells.
 */
using UnityEngine;
using UniRx;
using UnityEngine.Tilemaps;

public class EnemySpawn : MonoBehaviour, IPutable {

	public PlayerConfigLevelList levelList;
	public const string k_SwarmDifficultyProperty = "SwarmDifficulty";
	public EnemyCfg[] cfgs;
	public LocalPlayerValue localPlayer;
	public MapSettings mapSetting;

	private int fuzzPara = 5;

	public void PutOn (MapManager map) {
		var info = map.GetComponent<GridInformation> ();
		var grid = map.GetComponent<Grid> ();
		if( grid == null || info == null )
		{
			return;
		}

		var pos = info.GetAllPositions (k_SwarmDifficultyProperty);
		foreach (var p in pos) {
			// A cell spawns only when a roll from 0 up to max does not exceed curLevel, so higher
			// player levels fill more cells. Both sides are scaled down by fuzzPara.
			var max = levelList.LevelLength () / fuzzPara;
			var curLevel = localPlayer.prop.Value.cfgCtrl.playerLevel.Value / fuzzPara;
			var r = UnityEngine.Random.Range(0, max);
			if( r > curLevel )
			{
				continue;
			}
			// The config is picked uniformly from cfgs.
			var ranCfg = cfgs [UnityEngine.Random.Range (0, cfgs.Length)];
			// Cell centre in world space, flattened to z = 0.
			var realP = grid.transform.position + grid.GetCellCenterLocal (p);
			realP.z = 0;
			if( ranCfg != null )
			{
				ranCfg.PutEnemy (realP, map);
			}
		}
	}
}
