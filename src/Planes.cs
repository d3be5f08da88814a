using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the shop planes; an index into planes is the plane id that gets saved in the profile.
/// </summary>
public class Planes : MonoBehaviour
{
	public PlaneShopItem[] planes;

	public void SetUnlockedPlanes (List<int> unlockedPlaneIds)
	{
		foreach (int planeId in unlockedPlaneIds) {
			// Id 0 is skipped because Reset never locks it, so it stays always available.
			if (planeId > 0 && planeId < planes.Length) {
				planes [planeId].available = true;
			}
		}
	}

	public List<int> GetUnlockedPlaneIds ()
	{
		List<int> unlockedPlaneIds = new List<int> ();
		for (int i = 0; i < planes.Length; i++) {
			if (planes [i].available) {
				unlockedPlaneIds.Add (i);
			}
		}

		return unlockedPlaneIds;
	}

	public bool BuyPlane (int planeId)
	{
		if (planeId < 0 || planeId > planes.Length - 1) {
			return false;
		}

		PlaneShopItem plane = planes [planeId];
		if (plane.available) {
			return false;
		}

		if (PlayerProfile.instance.Points < plane.price) {
			return false;
		}

		// The price is checked before PlayerProfile deducts it, so the profile's own check should
		// always pass. The plane is unlocked first, as the profile saves it on another thread.
		plane.available = true;
		PlayerProfile.instance.BuyPlane (planeId, plane.price);
		plane.Refresh ();

		return true;
	}

	public void Reset ()
	{
		// Starts at 1 so the default plane stays unlocked.
		for (int i = 1; i < planes.Length; i++) {
			PlaneShopItem plane = planes [i];
			plane.available = false;
		}
	}
}
