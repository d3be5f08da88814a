using UnityEngine;

/// <summary>
/// Singleton on the game camera that follows target plus offset, easing in at speed and keeping
/// its own z.
/// </summary>
public class CameraController : MonoBehaviour
{
	public static CameraController instance;

	public Transform target;
	public float speed = 5f;
	public Vector2 offset;

	private float initialSpeed;
	private Camera gameCamera;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
		// Set up here because other objects read the camera's size in their Start.
		gameCamera = GetComponent<Camera> ();
		initialSpeed = speed;
	}

	void LateUpdate ()
	{
		if (target != null) {
			transform.position = Vector3.Lerp (transform.position, TargetPosition, speed * Time.deltaTime);
		}
	}

	public void Reset ()
	{
		offset = Vector2.zero;
		speed = initialSpeed;
	}

	public void MoveCameraToTarget ()
	{
		transform.position = TargetPosition;
	}

	Vector3 TargetPosition {
		get { return new Vector3 (target.position.x + offset.x, target.position.y + offset.y, transform.position.z); }
	}

	public Camera Camera {
		get { return gameCamera; }
	}

	/// <summary>
	/// Orthographic size is half the view height.
	/// </summary>
	public float CameraHeight {
		get { return 2 * gameCamera.orthographicSize; }
	}

	public float CameraWidth {
		get { return CameraHeight * gameCamera.aspect; }
	}
}
