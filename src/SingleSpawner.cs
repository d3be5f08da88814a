/*
 * Spawns one missile from a randomly chosen pool through the base SpawnMissile and reports the
 * volley finished at once, so Cancel has nothing to stop.
 */
using UnityEngine;

public class SingleSpawner : MissileSpawner
{
	public ObjectPool[] missilePools;

	internal override void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform)
	{
		ObjectPool pool = missilePools [Random.Range (0, missilePools.Length)];
		SpawnMissile (pool, manager, playerTransform);
		manager.SpawningFinished ();
	}

	internal override void Cancel ()
	{
	}
}
