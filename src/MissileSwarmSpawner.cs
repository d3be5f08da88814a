/*
 * Replaces each single missile of the parent's volley with a swarm. The swarm size comes from its
 * own Function of numSpawns; the missiles are fanned over a half circle around one spawn point,
 * each a random radius out along its own heading.
 */
using UnityEngine;

public class MissileSwarmSpawner : MissileSingleSpawner
{
	public Function.Parameters swarmSpawnFunction;
	public FloatRange spawnRadius = new FloatRange (1, 3);
	public FloatRange spawnAngleOffset = new FloatRange (0, 5);

	private Function swarmMissilesToSpawn;

	protected override void Start ()
	{
		base.Start ();

		swarmMissilesToSpawn = Function.GetFunction (swarmSpawnFunction);
	}

	protected override Missile SpawnMissile (float spawnAngle, MissilesManager manager, Transform playerTransform)
	{
		Vector3 spawnPosition = SpawnUtils.RandomizePosition (playerTransform.position, manager.spawnDistance + spawnDistanceOffset, spawnAngle);

		int swarmMissiles = (int)swarmMissilesToSpawn.Value (numSpawns - activeAtMissiles.min);
		// Spreads the swarm over 180 degrees. Example: 5 missiles give a step of 45 degrees.
		float deltaSpawnAngle = 180.0f / (swarmMissiles - 1);
		// The fan starts 90 degrees before the spawn angle and is shifted by up to
		// spawnAngleOffset in a random direction.
		float currentSpawnAngle = spawnAngle - 90 + Random.Range (spawnAngleOffset.min, spawnAngleOffset.max) * (Random.Range (0f, 1f) < 0.5f ? 1 : -1);
		for (int i = 0; i < swarmMissiles; i++) {
			Debug.Log ("current angle: " + currentSpawnAngle);
			GameObject missileObject = missilePool.Obtain ();
			float distance = Random.Range (spawnRadius.min, spawnRadius.max);
			float angle = currentSpawnAngle * Mathf.Deg2Rad - Mathf.PI;
			// The offset and the heading use the same angle, so each missile starts out along the
			// line it moves on.
			missileObject.transform.position = spawnPosition + new Vector3 (distance * Mathf.Cos (angle), distance * Mathf.Sin (angle));
			missileObject.SetActive (true);
			Missile missile = missileObject.GetComponent<Missile> ();
			missile.Reset (playerTransform);
			missile.SetAngle (currentSpawnAngle * Mathf.Deg2Rad - Mathf.PI);
			manager.MissileSpawned (missile);
			currentSpawnAngle += deltaSpawnAngle;
		}

		return null;
	}
}
