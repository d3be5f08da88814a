/*
 * Spawns power-ups from randomly chosen pools around the player and keeps the live ones in a list
 * for the HUD. A collected power-up, or one left more than visibleDistance above the player, is
 * removed and schedules another spawn after a delay from a Function of how many have spawned. The
 * CheckPowerUps coroutine runs every checkDelay seconds to find the ones left behind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviour
{
	public static PowerUpManager instance;

	public float firstSpawnDelay;
	public FloatRange distanceRange = new FloatRange (80, 90);
	public float checkDelay = 1f;
	public float visibleDistance = 50;
	public Function.Parameters spawnFunction;
	public ObjectPool[] powerUpPools;
	public FloatRange[] angleRanges;

	private List<GameObject> powerUps;
	private GameController gameController;
	private Function spawnDelay;
	private int numSpawnedPowerUps;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
		powerUps = new List<GameObject> ();

		spawnDelay = Function.GetFunction (spawnFunction);
	}

	void Start ()
	{
		gameController = GameController.instance;
	}

	IEnumerator CheckPowerUps ()
	{
		while (true) {
			if (numSpawnedPowerUps > 0 && powerUps.Count > 0) {
				Vector3 playerPosition = gameController.player.transform.position;
				// The loop runs backwards so that removing an item does not skip the next one.
				for (int i = powerUps.Count - 1; i >= 0; i--) {
					GameObject powerUp = powerUps [i];
					// Fires when the power-up lies more than visibleDistance above the player's y.
					if (playerPosition.y + visibleDistance < powerUp.transform.position.y) {
						powerUp.SetActive (false);
						powerUps.Remove (powerUp);
						Invoke ("SpawnPowerUp", spawnDelay.Value (numSpawnedPowerUps));
					}
				}
			}
			yield return new WaitForSeconds (checkDelay);
		}
	}

	public void StartSpawning ()
	{
		Invoke ("SpawnPowerUp", firstSpawnDelay);
		StartCoroutine ("CheckPowerUps");
	}

	public void StopSpawning ()
	{
		CancelInvoke ("SpawnPowerUp");
		StopCoroutine ("CheckPowerUps");
	}

	public void SpawnPowerUp ()
	{
		// With a single pool the random pick is skipped.
		ObjectPool powerUpPool = powerUpPools.Length == 1 ? powerUpPools [0] : powerUpPools [Random.Range (0, powerUpPools.Length)];
		GameObject powerUp = powerUpPool.Obtain ();
		SpawnUtils.RandomizePosition (powerUp.transform, gameController.player.transform.position, distanceRange, angleRanges);
		powerUp.SetActive (true);
		powerUps.Add (powerUp);
		numSpawnedPowerUps++;
	}

	public void Reset ()
	{
		// Reset leaves the check coroutine running; StopSpawning stops it.
		CancelInvoke ("SpawnPowerUp");

		// Resetting the count restarts the spawn-delay Function from zero.
		numSpawnedPowerUps = 0;

		foreach (GameObject current in powerUps) {
			current.SetActive (false);
		}

		powerUps.Clear ();
	}

	public void PowerUpCollected (GameObject powerUp)
	{
		powerUps.Remove (powerUp);

		SoundController.instance.PlayPowerUpCollected (powerUp.tag);

		Invoke ("SpawnPowerUp", spawnDelay.Value (numSpawnedPowerUps));
	}

	public List<GameObject> PowerUps {
		get { return powerUps; }
	}
}
