/*
 * Spawns a whole volley at once inside Spawn. The count comes from a Function of numSpawns
 * measured from activeAtMissiles.min, and Start must have built that Function first. Each missile
 * gets a random angle that is retried up to five times to keep it minAngleDelta away from the
 * angles already stored. A subclass can override the per-angle SpawnMissile.
 */
using UnityEngine;

public class MissileSingleSpawner : MissileSpawner
{
	public ObjectPool missilePool;
	public float minAngleDelta = 10.0f;
	public float spawnDistanceOffset = -10;
	public Function.Parameters spawnFunction;

	protected Function missilesToSpawn;
	protected int numSpawns;

	protected virtual void Start ()
	{
		missilesToSpawn = Function.GetFunction (spawnFunction);
	}

	internal override void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform)
	{
		this.numSpawns = numSpawns;
		
		// The argument is 0 in the first volley where this spawner can be active; the result is
		// truncated to an int.
		int spawnCount = (int)missilesToSpawn.Value (numSpawns - activeAtMissiles.min);
		float[] spawnAngles = new float[spawnCount];
		for (int i = 0; i < spawnCount; i++) {
			float spawnAngle = SpawnUtils.RandomizeAngle (manager.spawnAngle);
			// After five failed retries the last angle drawn is used even if it is too close.
			for (int j = 0; j < 5 && !AngleValid (spawnAngle, spawnAngles, minAngleDelta); j++) {
				spawnAngle = SpawnUtils.RandomizeAngle (manager.spawnAngle);
			}
			spawnAngles [i] = spawnAngle;
			SpawnMissile (spawnAngle, manager, playerTransform);
		}
		manager.SpawningFinished ();
	}

	private bool AngleValid (float spawnAngle, float[] spawnAngles, float minDelta)
	{
		for (int i = 0; i < spawnAngles.Length; i++) {
			if (Mathf.Abs (spawnAngles [i] - spawnAngle) < minDelta) {
				return false;
			}
		}

		return true;
	}

	protected virtual Missile SpawnMissile (float spawnAngle, MissilesManager manager, Transform playerTransform)
	{
		GameObject missileObject = missilePool.Obtain ();
		SpawnUtils.RandomizePosition (missileObject.transform, playerTransform.position, manager.spawnDistance + spawnDistanceOffset, spawnAngle);
		missileObject.SetActive (true);
		Missile missile = missileObject.GetComponent<Missile> ();
		missile.Reset (playerTransform);
		missile.SetAngle (spawnAngle * Mathf.Deg2Rad - Mathf.PI);
		manager.MissileSpawned (missile);

		return missile;
	}

	/// <summary>
	/// Spawn finishes synchronously, so nothing is pending to cancel.
	/// </summary>
	internal override void Cancel ()
	{
	}
}
