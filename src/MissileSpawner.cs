/*
 * Base class for missile spawners. MissilesManager weighs them with GetProbability, calls Spawn on
 * the one it picks, and each shown subclass ends its volley with manager.SpawningFinished. The
 * default SpawnMissile places one pooled missile at a random spot from the manager's ranges and
 * registers it.
 */
using UnityEngine;

[System.Serializable]
public abstract class MissileSpawner : MonoBehaviour
{
	public IntRange activeAtMissiles = new IntRange (0, -1);
	public float probability = 1;
	public bool repeatable = true;

	internal abstract void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform);

	internal abstract void Cancel ();

	internal virtual float GetProbability (int numSpawns)
	{
		// A negative max means there is no upper bound, so the default (0, -1) keeps the spawner
		// active from the start. Example: min 3 and max 5 give weight only for numSpawns 3 to 5.
		if (activeAtMissiles.max < 0) {
			return numSpawns >= activeAtMissiles.min ? probability : 0;
		} else {
			return (numSpawns >= activeAtMissiles.min) && (numSpawns <= activeAtMissiles.max) ? probability : 0;
		}
	}

	protected virtual Missile SpawnMissile (ObjectPool missilePool, MissilesManager manager, Transform playerTransform)
	{
		GameObject missileObject = missilePool.Obtain ();
		float spawnAngle = SpawnUtils.RandomizePosition (missileObject.transform, playerTransform.position, manager.spawnDistance, manager.spawnAngle);
		missileObject.SetActive (true);
		Missile missile = missileObject.GetComponent<Missile> ();
		missile.Reset (playerTransform);
		missile.SetAngle (spawnAngle * Mathf.Deg2Rad - Mathf.PI);
		manager.MissileSpawned (missile);

		return missile;
	}
}
