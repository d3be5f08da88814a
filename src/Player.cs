using UnityEngine;

/// <summary>
/// The plane: while the game is Running and it is Active it flies forward at speed and turns at up
/// to turnSpeed toward whichever input was set last, TargetAngle or NormalizedTurn.
/// </summary>
public class Player : MonoBehaviour
{
	public float speed = 15f;
	public float turnSpeed = 3f;
	/// <summary>
	/// Child shown while the shield is up; its being active is the shield state.
	/// </summary>
	public GameObject shield;

	private PlayerTrail trail;
	private bool active = true;
	// Heading in radians, 0 = +x, counter-clockwise; π/2 flies up.
	private float angle = Mathf.PI * 0.5f;
	private float targetAngle = Mathf.PI * 0.5f;
	private float normalizedTurn;
	private bool steerToTarget;

	void Awake ()
	{
		trail = GetComponent<PlayerTrail> ();
	}

	void Update ()
	{
		if (!active || GameState.instance.State != GameState.States.Running || Time.deltaTime <= 0) {
			return;
		}

		// The tilt is the turn rate as a share of turnSpeed, positive counter-clockwise.
		float maxTurn = turnSpeed * Time.deltaTime;
		float tilt = -normalizedTurn;
		if (steerToTarget) {
			tilt = Mathf.Clamp (Mathf.DeltaAngle (angle * Mathf.Rad2Deg, targetAngle * Mathf.Rad2Deg) * Mathf.Deg2Rad / maxTurn, -1, 1);
		}
		Turn (angle + tilt * maxTurn, tilt);
		transform.position += new Vector3 (Mathf.Cos (angle), Mathf.Sin (angle)) * speed * Time.deltaTime;
	}

	void Turn (float newAngle, float tilt)
	{
		angle = Mathf.Repeat (newAngle, 2 * Mathf.PI);
		// Sprites point up, so a heading of π/2 is rotation 0; the trail takes that rotation in radians.
		float rotation = angle - Mathf.PI * 0.5f;
		transform.eulerAngles = new Vector3 (0, 0, rotation * Mathf.Rad2Deg);
		trail.UpdateTrail (rotation, tilt, tilt > 0);
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (!active) {
			return;
		}

		if (other.CompareTag ("Star")) {
			GameController.instance.StarCollected (other.gameObject);
		} else if (other.CompareTag ("Shield")) {
			other.gameObject.SetActive (false);
			GameController.instance.PowerUpCollected (other.gameObject);
		} else if (other.CompareTag ("Missile")) {
			Missile missile = other.GetComponent<Missile> ();
			// The shield takes one hit and destroys that missile.
			if (shield.activeSelf) {
				shield.SetActive (false);
				GameController.instance.MissileDestroyed (missile);
				missile.Remove ();
			} else {
				active = false;
				trail.Stop ();
				GameController.instance.GameOver (missile);
			}
		}
	}

	public void Reset ()
	{
		active = true;
		trail.Play ();
		shield.SetActive (false);
		normalizedTurn = 0;
		steerToTarget = false;
		SetDirection (Vector2.up);
	}

	public void ActivateShield ()
	{
		shield.SetActive (true);
	}

	public void SetDirection (Vector2 direction)
	{
		Turn (Mathf.Atan2 (direction.y, direction.x), 0);
		targetAngle = angle;
	}

	public void SetPosition (float x, float y)
	{
		transform.position = new Vector3 (x, y, transform.position.z);
	}

	public float TargetAngle {
		get { return targetAngle; }
		set {
			targetAngle = value;
			steerToTarget = true;
		}
	}

	public float NormalizedTurn {
		get { return normalizedTurn; }
		set {
			normalizedTurn = value;
			steerToTarget = false;
		}
	}

	public bool Active {
		get { return active; }
	}

	public AudioSource EngineAudio {
		get { return GetComponent<AudioSource> (); }
	}
}
