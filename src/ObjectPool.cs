using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out instances of prefab, reusing the inactive ones it made. Callers activate what they
/// obtain and deactivate it to give it back.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public GameObject prefab;

	private List<GameObject> objects = new List<GameObject> ();

	/// <summary>
	/// Returns an inactive instance, parented under the pool.
	/// </summary>
	public GameObject Obtain ()
	{
		foreach (GameObject current in objects) {
			if (!current.activeSelf) {
				return current;
			}
		}

		GameObject created = Instantiate (prefab);
		created.SetActive (false);
		created.transform.SetParent (transform);
		objects.Add (created);

		return created;
	}
}
