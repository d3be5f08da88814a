using UnityEngine;

/// <summary>
/// A plane in the shop row: whether it is bought, its price, and a lock shown until it is.
/// </summary>
public class PlaneShopItem : MonoBehaviour {

	public bool available;
	public int price;
	public GameObject lockIcon;

	public Player Player {
		get {
			return GetComponent<Player>();
		}
	}

	public void Refresh() {
		lockIcon.SetActive(!available);
	}
}
