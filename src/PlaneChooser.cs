/*
 * Plane selection screen that lays all planes out in a row and points the camera and engine sound
 * at the chosen one. It shows either Play, or Buy with a price. Selection changes come from the
 * next and previous buttons or from horizontal swipes over this RectTransform, and each change
 * locks input for 0.2 seconds. Buying checks PlayerProfile points before calling Planes.BuyPlane.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(RectTransform))]
public class PlaneChooser : MonoBehaviour {

	public GameObject playButton;
	public GameObject buyButton;
	public Text priceText;
	
	public Planes planes;

	public GameObject previousButton;
	public GameObject nextButton;

	public PopUp notEnoughtMoneyPopUp;
	public Canvas canvas;

	private RectTransform rectTransform;

	private bool animating;
	private bool mouseDownOver;
	private Vector2 mouseDownPosition;
	public float minSwipePosition = 50f;

	public float additionalPlanesDistance = 10;

	/// <summary>
	/// Stays -1 until Start clamps the saved plane id into the range of the planes array.
	/// </summary>
	private int currentPlaneId = -1;

	private void Awake() {
		rectTransform = GetComponent<RectTransform>();
	}

	private void Start() {
		// For example, a saved id of 7 with 5 planes becomes 4, and a negative id becomes 0.
		currentPlaneId = Mathf.Clamp(PlayerProfile.instance.PlaneId, 0, planes.planes.Length - 1);
		
		Reset ();
		
		CameraController.instance.target = planes.planes[currentPlaneId].transform;
		// Snaps the camera to the plane at start; later changes in SetCurrentPlaneId only set the
		// target.
		CameraController.instance.MoveCameraToTarget();

		SoundController.instance.SetPlaneEngine(planes.planes[currentPlaneId].Player.EngineAudio);

		UpdateUI();
	}

	private void Update() {
		if (Input.GetMouseButtonDown(0)) {
			if (RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, canvas.worldCamera)) {
				mouseDownOver = true;
				
				// The press position is stored in canvas-local coordinates so the release can be
				// compared in the same space.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out mouseDownPosition);
			}
		} else if (Input.GetMouseButtonUp(0)) {
			if (mouseDownOver) {
				mouseDownOver = false;
				
				Vector2 screenPoint;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out screenPoint);
				
				float swipeDistance = screenPoint.x - mouseDownPosition.x;
				
				// With minSwipePosition 50, a press at x 200 and a release at x 120 give -80,
				// which passes the threshold and is negative, so the next plane is chosen.
				if (Mathf.Abs(swipeDistance) > minSwipePosition) {
					if (swipeDistance < 0) {
						OnNext();
					} else {
						OnPrevious();
					}
				}
			}
		}
	}

	private void UpdateUI() {
		previousButton.SetActive(currentPlaneId > 0);
		nextButton.SetActive(currentPlaneId < planes.planes.Length - 1);

		if (planes.planes[currentPlaneId].available) {
			playButton.SetActive(true);
			buyButton.SetActive(false);
		} else {
			priceText.text = planes.planes[currentPlaneId].price.ToString();

			buyButton.SetActive(true);
			playButton.SetActive(false);
		}
	}

	public void Reset () {
		// Spacing is half the camera width plus the extra gap; for example, width 20 and gap 10
		// give 20.
		float distance = (CameraController.instance.CameraWidth * 0.5f) + additionalPlanesDistance;

		// Starts the row so the current plane keeps its x: with id 2 at x 40 and spacing 20, the
		// planes sit at 0, 20, 40 and onward.
		float x = planes.planes[currentPlaneId].transform.position.x - (distance * currentPlaneId);
		float y = CameraController.instance.Camera.transform.position.y;

		for (int i = 0; i < planes.planes.Length; i++) {
			PlaneShopItem plane = planes.planes[i];
			plane.gameObject.SetActive (true);
			plane.Refresh();			
			plane.Player.SetDirection(Vector2.up);
			plane.Player.SetPosition(x, y);
			x += distance;
		}
	}

	public void OnNext() {
		if (animating) {
			return;
		}

		if (currentPlaneId < planes.planes.Length - 1) {
			animating = true;
			// Blocks further swipes and presses for 0.2 seconds.
			Invoke("AnimationEnded", 0.2f);

			SetCurrentPlaneId(currentPlaneId + 1);
		}
	}
	
	public void OnPrevious() {
		if (animating) {
			return;
		}

		if (currentPlaneId > 0) {
			animating = true;
			Invoke("AnimationEnded", 0.2f);

			SetCurrentPlaneId(currentPlaneId - 1);
		}
	}

	public void OnBuy() {
		if (animating) {
			return;
		}

		PlaneShopItem plane = planes.planes[currentPlaneId];

		if (!plane.available) {
			// The price is checked here first, and the UI changes only when BuyPlane reports
			// success.
			if (PlayerProfile.instance.Points < plane.price) {
				notEnoughtMoneyPopUp.Show();
			} else {
				bool success = planes.BuyPlane(currentPlaneId);
				if (success) {
					UpdateUI();
				}
			}
		}
	}
	
	public void OnPlay() {
		animating = true;
		// Only blocks input for 1.5 seconds.
		Invoke("AnimationEnded", 1.5f);
	}

	private void AnimationEnded() {
		animating = false;
	}

	private void SetCurrentPlaneId(int planeId) {
		if (currentPlaneId != planeId) {
			currentPlaneId = planeId;

			CameraController.instance.target = planes.planes[currentPlaneId].transform;

			SoundController.instance.SetPlaneEngine(planes.planes[currentPlaneId].Player.EngineAudio);

			UpdateUI();
		}
	}

	public void DeactivateOtherPlanes() {
		for (int i = 0; i < planes.planes.Length; i++) {
			if (i == currentPlaneId) {
				continue;
			}

			PlaneShopItem plane = planes.planes[i];
			plane.gameObject.SetActive(false);
		}
	}

	public Player CurrentPlane {
		get {
			return planes.planes[currentPlaneId].Player;
		}
	}

	public int CurrentPlaneId {
		get {
			return currentPlaneId;
		}
	}
}
