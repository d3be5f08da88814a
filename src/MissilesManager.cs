/*
 * Runs missile volleys with Invoke. SpawnMissile picks an eligible spawner by weighted chance and
 * starts it. The spawner registers each missile through MissileSpawned and then calls
 * SpawningFinished, which schedules the next volley. The live missile list feeds the HUD, Reset
 * and SetRandomTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissilesManager : MonoBehaviour
{
	public static MissilesManager instance;
	public bool spawnMissiles = true;
	public float firstSpawnDelay = 1;
	public Function.Parameters spawnFunction;
	public FloatRange spawnTimeRange = new FloatRange (7, 10);
	public FloatRange spawnDistance = new FloatRange (80, 90);
	public FloatRange spawnAngle = new FloatRange (30, 150);
	public FloatRange broadSpawnAngle = new FloatRange (0, 180);

	public MissileSpawner[] spawners;

	private Function spawnDelay;
	private List<Missile> missiles;
	private GameObject dummyTarget;
	private GameController gameController;
	private GameState gameState;

	private MissileSpawner currentSpawner;
	/// <summary>
	/// A non-repeatable spawner is skipped while the previously chosen spawner was also
	/// non-repeatable.
	/// </summary>
	private bool previousSpawnerRepeatable = true;

	void Awake ()
	{
		if (instance == null) {
			DontDestroyOnLoad (gameObject);
			instance = this;
		} else if (instance != this) {
			// Here only this component is destroyed, not its GameObject.
			Destroy (this);
		}

		missiles = new List<Missile> ();
		dummyTarget = new GameObject ();

		spawnDelay = Function.GetFunction (spawnFunction);
	}

	void Start ()
	{
		gameController = GameController.instance;
		gameState = GameState.instance;
	}

	public void Reset ()
	{
		// Reset cancels a pending volley but leaves a running spawner alone; StopSpawning also
		// cancels that.
		CancelInvoke ("SpawnMissile");

		foreach (Missile missile in missiles) {
			missile.Remove ();
		}
		missiles.Clear ();
	}

	public void StartSpawning ()
	{
		if (spawnMissiles) {
			Invoke ("SpawnMissile", firstSpawnDelay);
		}
	}

	public void StopSpawning ()
	{
		CancelInvoke ("SpawnMissile");
		if (currentSpawner != null) {
			currentSpawner.Cancel ();
			currentSpawner = null;
		}
	}

	public void MissileDestroyed (Missile missile)
	{
		missiles.Remove (missile);
	}

	void SpawnMissile ()
	{
		// Two passes with the same filter: first the eligible weights are summed, then a random
		// value in that total picks the spawner whose running sum first exceeds it. Example:
		// weights 1, 2 and 1 give a total of 4; a draw of 2.5 passes the sums 1 and 3, so the
		// second spawner is chosen.
		float maxProbability = 0;
		foreach (MissileSpawner spawner in spawners) {
			if (!spawner.isActiveAndEnabled || !previousSpawnerRepeatable && !spawner.repeatable) {
				continue;
			}
			maxProbability += spawner.GetProbability (gameState.NumSpawns);
		}

		float rand = Random.Range (0, maxProbability);
		float current = 0;
		for (int i = 0; i < spawners.Length; i++) {
			MissileSpawner spawner = spawners [i];
			if (!spawner.isActiveAndEnabled || !previousSpawnerRepeatable && !spawner.repeatable) {
				continue;
			}
			current += spawner.GetProbability (gameState.NumSpawns);
			if (current > rand) {
				currentSpawner = spawner;
				previousSpawnerRepeatable = currentSpawner.repeatable;
				currentSpawner.Spawn (gameState.NumSpawns, this, gameController.player.transform);
				break;
			}
		}

		// The volley is counted each time this runs, whichever spawner was chosen.
		gameState.MissilesVollySpawned ();
	}

	internal void MissileSpawned (Missile missileScript)
	{
		gameState.MissileSpawned ();
		missiles.Add (missileScript);
	}

	internal void SpawningFinished ()
	{
		currentSpawner = null;

		// The delay comes from the active-missile count and is clamped, so with the defaults it
		// always lies between 7 and 10 seconds.
		float delay = Mathf.Clamp (spawnDelay.Value (gameState.ActiveMissiles), spawnTimeRange.min, spawnTimeRange.max);
		Invoke ("SpawnMissile", delay);
	}

	public void SetRandomTarget ()
	{
		// Places one shared dummy object around the player and points every live missile at it.
		SpawnUtils.RandomizePosition (dummyTarget.transform, gameController.player.transform.position, spawnDistance,
			spawnAngle);
		foreach (Missile missile in missiles) {
			missile.target = dummyTarget.transform;
		}
	}

	public List<Missile> Missiles {
		get { return missiles; }
	}
}
