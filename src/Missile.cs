using UnityEngine;

/// <summary>
/// Pooled homing missile: each frame it turns toward target at up to turnSpeed and flies at speed.
/// Two missiles that meet are both destroyed, each side reporting itself.
/// </summary>
public class Missile : MonoBehaviour
{
	public string missileName;
	public float speed = 20f;
	public float turnSpeed = 1.5f;
	[HideInInspector]
	public Transform target;
	/// <summary>
	/// Set by HUDManager once the missile has been on screen.
	/// </summary>
	[HideInInspector]
	public bool WasVisible;

	// Heading in radians, 0 = +x, counter-clockwise.
	private float angle;

	public void Reset (Transform target)
	{
		this.target = target;
		WasVisible = false;
	}

	public void SetAngle (float radians)
	{
		angle = Mathf.Repeat (radians, 2 * Mathf.PI);
		// Sprites point up, so a heading of π/2 is rotation 0.
		transform.eulerAngles = new Vector3 (0, 0, angle * Mathf.Rad2Deg - 90);
	}

	void Update ()
	{
		Vector3 toTarget = target.position - transform.position;
		float delta = Mathf.DeltaAngle (angle * Mathf.Rad2Deg, Mathf.Atan2 (toTarget.y, toTarget.x) * Mathf.Rad2Deg) * Mathf.Deg2Rad;
		float maxTurn = turnSpeed * Time.deltaTime;
		SetAngle (angle + Mathf.Clamp (delta, -maxTurn, maxTurn));
		transform.position += new Vector3 (Mathf.Cos (angle), Mathf.Sin (angle)) * speed * Time.deltaTime;
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Only missile against missile; the player handles its own contacts.
		if (other.CompareTag ("Missile")) {
			GameController.instance.MissileDestroyed (this);
			Remove ();
		}
	}

	/// <summary>
	/// Deactivating hands the missile back to its pool.
	/// </summary>
	public void Remove ()
	{
		gameObject.SetActive (false);
	}
}
