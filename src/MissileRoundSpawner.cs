/*
 * Spreads numMissiles evenly across the manager's broadSpawnAngle range, one every spawnDelay
 * seconds. The order of the sweep is chosen at random for each volley, and every spawn point is
 * measured from a spot below the player.
 */
using UnityEngine;
using System.Collections;

public class MissileRoundSpawner : MissileSpawner
{
	public float spawnDelay = 0.5f;
	public int numMissiles = 1;
	public ObjectPool missilesPool;

	private MissilesManager manager;
	private Transform playerTransform;
	private int spawnedMissiles;
	private bool direction;
	private int numSpawns;

	internal override void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform)
	{
		this.manager = manager;
		this.playerTransform = playerTransform;
		this.numSpawns = numSpawns;
		spawnedMissiles = 0;
		// A coin flip decides whether the sweep runs from max to min instead.
		direction = Random.Range (0f, 1f) < 0.5f;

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

	protected override Missile SpawnMissile (ObjectPool missilePool, MissilesManager manager, Transform playerTransform)
	{
		GameObject missileObject = missilePool.Obtain ();

		FloatRange spawnAngleRange = manager.broadSpawnAngle;
		float spawnAngle;
		if (numMissiles > 1) {
			// Example: range 0 to 180 with 5 missiles gives 0, 45, 90, 135 and 180; the reversal
			// mirrors these to 180 down to 0.
			spawnAngle = spawnAngleRange.min + (spawnAngleRange.max - spawnAngleRange.min) * spawnedMissiles / (numMissiles - 1);
			if (direction) {
				spawnAngle = spawnAngleRange.min + spawnAngleRange.max - spawnAngle;
			}
		} else {
			// A single missile goes to the middle of the range, which also avoids dividing by
			// numMissiles - 1 = 0.
			spawnAngle = spawnAngleRange.min + (spawnAngleRange.max - spawnAngleRange.min) * 0.5f;
		}
		Debug.Log ("spawnAngle: " + spawnAngle);

		// The reference point drops 2 units for each unit of numSpawns, counting at most 10.
		// Example: numSpawns 4 puts it 8 units below the player, and any value from 10 up puts it
		// 20 below.
		Vector3 refPoint = new Vector3 (playerTransform.position.x, playerTransform.position.y - Mathf.Min (numSpawns, 10) * 2, playerTransform.position.z);
		SpawnUtils.RandomizePosition (missileObject.transform, refPoint, manager.spawnDistance, spawnAngle);
		missileObject.SetActive (true);
		Missile missile = missileObject.GetComponent<Missile> ();
		missile.Reset (playerTransform);
		missile.SetAngle (spawnAngle * Mathf.Deg2Rad - Mathf.PI);
		manager.MissileSpawned (missile);

		return missile;
	}
}
