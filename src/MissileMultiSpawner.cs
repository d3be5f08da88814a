/*
 * Spawns numMissiles one at a time, every spawnDelay seconds, through the base SpawnMissile, so
 * each gets its own random position and angle from the manager's ranges. After the last missile it
 * calls SpawningFinished; Cancel stops the coroutine without that call.
 */
using UnityEngine;
using System.Collections;

public class MissileMultiSpawner : MissileSpawner
{
	public float spawnDelay = 0.5f;
	public int numMissiles = 1;
	public ObjectPool missilesPool;

	private MissilesManager manager;
	private Transform playerTransform;
	private int spawnedMissiles;

	internal override void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform)
	{
		this.manager = manager;
		this.playerTransform = playerTransform;
		spawnedMissiles = 0;

		StartCoroutine ("SpawnMissiles");
	}

	internal override void Cancel ()
	{
		StopCoroutine ("SpawnMissiles");
		manager = null;
		playerTransform = null;
	}

	IEnumerator SpawnMissiles ()
	{
		while (spawnedMissiles < numMissiles) {
			SpawnMissile (missilesPool, manager, playerTransform);
			spawnedMissiles++;
			yield return new WaitForSeconds (spawnDelay);
		}

		manager.SpawningFinished ();
		manager = null;
		playerTransform = null;
		yield return null;
	}
}
