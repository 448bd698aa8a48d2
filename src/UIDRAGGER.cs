using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drop zones where an inventory item can be put on the selected hero; CanDress tells whether the hero
/// may wear the item picked.
/// </summary>
public class UIDRAGGER : MonoBehaviour {
	public static UIDRAGGER Instance;
	public List<GameObject> Zones = new List<GameObject>();
	public bool CanDress;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Clear hides every zone, All shows them all, One only the first.
	/// </summary>
	public void SetZones(AddItemInCellType type) {
		for (int i = 0; i < Zones.Count; i++) {
			Zones[i].SetActive(type == AddItemInCellType.All || (type == AddItemInCellType.One && i == 0));
		}
	}
}
