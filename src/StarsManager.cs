using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that keeps numStars stars around the player: every checkDelay seconds it recycles stars
/// left more than maxDistance away and spawns replacements for those and for collected ones.
/// </summary>
public class StarsManager : MonoBehaviour
{
	public static StarsManager instance;

	public int numStars = 3;
	public float checkDelay = 1f;
	public float maxDistance = 100;
	public FloatRange distanceRange = new FloatRange (30, 60);
	public FloatRange angleRange = new FloatRange (0, 360);
	public ObjectPool starsPool;

	private List<GameObject> stars;
	private GameController gameController;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
		stars = new List<GameObject> ();
	}

	void Start ()
	{
		gameController = GameController.instance;
	}

	IEnumerator CheckStars ()
	{
		while (true) {
			Vector3 playerPosition = gameController.player.transform.position;
			// Walks backward so that removing entries does not skip any.
			for (int i = stars.Count - 1; i >= 0; i--) {
				if (Vector3.Distance (playerPosition, stars [i].transform.position) > maxDistance) {
					RemoveStar (stars [i]);
				}
			}
			while (stars.Count < numStars) {
				GameObject star = starsPool.Obtain ();
				SpawnUtils.RandomizePosition (star.transform, playerPosition, distanceRange, angleRange);
				star.SetActive (true);
				stars.Add (star);
			}
			yield return new WaitForSeconds (checkDelay);
		}
	}

	public void StartSpawning ()
	{
		StartCoroutine ("CheckStars");
	}

	public void StopSpawning ()
	{
		StopCoroutine ("CheckStars");
	}

	public void Reset ()
	{
		StopSpawning ();

		foreach (GameObject star in stars) {
			star.SetActive (false);
		}

		stars.Clear ();
	}

	/// <summary>
	/// The replacement comes with the next check.
	/// </summary>
	public void StarCollected (GameObject star)
	{
		RemoveStar (star);
	}

	void RemoveStar (GameObject star)
	{
		star.SetActive (false);
		stars.Remove (star);
	}

	public List<GameObject> Stars {
		get { return stars; }
	}
}
