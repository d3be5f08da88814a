/*
 * Spawns a row of numMissiles, one every spawnDelay seconds, spaced distance apart and all set to
 * the same angle. Spawn picks a random point and angle around the player and derives the step
 * vector between missiles. The SpawnMissiles coroutine then places missile n at spawnPoint + step
 * * n and calls SpawningFinished after the last one. Cancel stops the coroutine without that call.
 */
using UnityEngine;
using System.Collections;

public class MissileLineSpawner : MissileSpawner
{
	public float spawnDelay = 0.5f;
	public int numMissiles = 1;
	public float distance = 5;
	public ObjectPool missilesPool;

	private MissilesManager manager;
	private Transform playerTransform;
	private Vector3 spawnPoint;
	private float spawnAngle;
	private Vector3 spawnDistance;
	private int spawnedMissiles;

	internal override void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform)
	{
		this.manager = manager;
		this.playerTransform = playerTransform;
		spawnedMissiles = 0;

		spawnPoint = new Vector3 ();
		spawnAngle = SpawnUtils.RandomizePosition (out spawnPoint, playerTransform.position, manager.spawnDistance, manager.spawnAngle);
		// Angles from 80 to 100 are snapped to 90 and the row is laid horizontally, centred on the
		// spawn point. Example: 3 missiles 5 apart start 5 units to one side, giving offsets -5, 0
		// and +5. A coin flip picks the direction the row runs.
		if (spawnAngle >= 80 && spawnAngle <= 100) {
			spawnAngle = 90;
			if (Random.Range (0f, 1f) < 0.5f) {
				spawnPoint = new Vector3 (spawnPoint.x - (numMissiles - 1) * distance * 0.5f, spawnPoint.y, spawnPoint.z);
				spawnDistance = new Vector3 (distance, 0, 0);
			} else {
				spawnPoint = new Vector3 (spawnPoint.x + (numMissiles - 1) * distance * 0.5f, spawnPoint.y, spawnPoint.z);
				spawnDistance = new Vector3 (-distance, 0, 0);
			}
		} else if (spawnAngle < 80) {
			// (sin a, -cos a) is perpendicular to the angle's direction (cos a, sin a), so the row
			// runs across the missiles' line of travel, starting at the spawn point.
			spawnDistance = new Vector3 (distance * Mathf.Sin (spawnAngle * Mathf.Deg2Rad),
				-distance * Mathf.Cos (spawnAngle * Mathf.Deg2Rad),
				0);
		} else {
			// cos(a-90) = sin a and sin(a-90) = -cos a, so this step is (-sin a, cos a): also
			// perpendicular, with the opposite sign.
			spawnDistance = new Vector3 (-distance * Mathf.Cos ((spawnAngle - 90) * Mathf.Deg2Rad),
				-distance * Mathf.Sin ((spawnAngle - 90) * Mathf.Deg2Rad),
				0);
		}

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
		// spawnedMissiles is incremented only after this call, so the first missile sits exactly
		// at spawnPoint.
		missileObject.transform.position = spawnPoint + spawnDistance * spawnedMissiles;
		missileObject.SetActive (true);
		Missile missile = missileObject.GetComponent<Missile> ();
		missile.Reset (playerTransform);
		// Subtracting pi turns the heading to the opposite of the spawn angle.
		missile.SetAngle (spawnAngle * Mathf.Deg2Rad - Mathf.PI);
		manager.MissileSpawned (missile);
		return missile;
	}
}
