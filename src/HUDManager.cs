/*
 * Draws arrows on a HUD camera that point toward stars, power-ups and missiles lying outside the
 * game camera's view. Start caches the sizes of both cameras. Each Update moves a detection
 * rectangle to follow the game camera and deactivates the previous frame's arrows. It then takes a
 * fresh arrow from the matching pool for each target outside the rectangle, and AddIndicator pins
 * that arrow to the HUD border in the target's direction. A missile gets arrows only until it has
 * once been inside the rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDManager : MonoBehaviour
{
	public static HUDManager instance;

	public Camera gameCamera;
	public Camera hudCamera;
	public ObjectPool starIndicatorsPool;
	public ObjectPool powerUpIndicatorsPool;
	public ObjectPool missileIndicatorsPool;
	public float detectorMargin;
	public float indicatorMargin;

	private StarsManager starsManager;
	private PowerUpManager powerUpManager;
	private MissilesManager missilesManager;

	private List<GameObject> indicators;
	private Rect cameraRect;
	private float halfCameraWidth;
	private float halfCameraHeight;
	private float cameraAspect;
	private float halfHudCameraWidth;
	private float halfHudCameraHeight;

	void Awake ()
	{
		if (instance == null) {
			DontDestroyOnLoad (gameObject);
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}

		indicators = new List<GameObject> ();
	}

	// Use this for initialization
	void Start ()
	{
		starsManager = StarsManager.instance;
		powerUpManager = PowerUpManager.instance;
		missilesManager = MissilesManager.instance;

		float cameraHeight = 2 * gameCamera.orthographicSize;
		float cameraWidth = cameraHeight * gameCamera.aspect;
		// The rectangle is the camera view grown by detectorMargin on every side; only its size is
		// set here, and Update sets its position each frame. Example: orthographicSize 5, aspect
		// 1.5 and margin 2 give a view of 15x10 and a rectangle of 19x14.
		cameraRect = new Rect (0, 0,  cameraWidth + detectorMargin * 2, cameraHeight + detectorMargin * 2);
		halfCameraWidth = cameraWidth * 0.5f;
		halfCameraHeight = cameraHeight * 0.5f;
		cameraAspect = gameCamera.aspect;

		float hudCameraHeight = 2 * hudCamera.orthographicSize;
		float hudCameraWidth = hudCameraHeight * hudCamera.aspect;
		halfHudCameraWidth = hudCameraWidth * 0.5f;
		halfHudCameraHeight = hudCameraHeight * 0.5f;
	}

	void Update ()
	{
		// Rect.position is the bottom-left corner, so subtracting the half-size and the margin
		// keeps the rectangle centred on the camera.
		cameraRect.position = new Vector2 (gameCamera.transform.position.x - halfCameraWidth - detectorMargin, gameCamera.transform.position.y - halfCameraHeight - detectorMargin);

		ClearIndicators ();

		foreach (GameObject star in starsManager.Stars) {
			if (!cameraRect.Contains (star.transform.position)) {
				AddIndicator (star, starIndicatorsPool.Obtain ());
			}
		}

		foreach (GameObject powerUp in powerUpManager.PowerUps) {
			if (!cameraRect.Contains (powerUp.transform.position)) {
				AddIndicator (powerUp, powerUpIndicatorsPool.Obtain ());
			}
		}

		foreach (Missile missile in missilesManager.Missiles) {
			// Once WasVisible is set, the missile is skipped for good, even if it leaves the view
			// again.
			if (missile.WasVisible) {
				continue;
			}

			if (cameraRect.Contains (missile.transform.position)) {
				missile.WasVisible = true;
			} else {
				AddIndicator (missile.gameObject, missileIndicatorsPool.Obtain ());
			}
		}
	}

	private void AddIndicator (GameObject target, GameObject indicator)
	{
		Vector2 direction = target.transform.position - gameCamera.transform.position;

		Vector2 position = new Vector2 ();
		float rotation = 0f;

		// Comparing |x/y| with the aspect decides whether the ray from the centre leaves through a
		// side edge or through the top or bottom edge. Example: aspect 1.5 and direction (30, 10)
		// give k = 3, so the side branch is taken: x is the half-width minus the margin, and y is
		// x * 10 / 30. When y is zero, k is infinite and the side branch is taken as well.
		float k = direction.x / direction.y;
		if (Mathf.Abs (k) > cameraAspect) {
			position.x = halfHudCameraWidth - indicatorMargin;
			// Rotations are 270 for right, 90 for left, 0 for top and 180 for bottom.
			rotation = 270;
			if (direction.x < 0) {
				position.x *= -1;
				rotation = 90;
			}

			position.y = direction.y * position.x / direction.x;
		} else {
			position.y = halfHudCameraHeight - indicatorMargin;
			rotation = 0;
			if (direction.y < 0) {
				position.y *= -1;
				rotation = 180;
			}

			position.x = direction.x * position.y / direction.y;
		}

		indicator.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, rotation));
		// The position is an offset from the HUD camera's centre and uses that camera's z.
		indicator.transform.position = new Vector3 (hudCamera.transform.position.x + position.x, hudCamera.transform.position.y + position.y, hudCamera.transform.position.z);
		indicator.SetActive (true);
		indicators.Add (indicator);
	}

	private void ClearIndicators ()
	{
		foreach (GameObject indicator in indicators) {
			indicator.SetActive (false);
		}

		indicators.Clear ();
	}
}
