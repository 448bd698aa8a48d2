using UnityEngine;

/// <summary>
/// The inventory window's list of items (ItemSlot cards); pressing one offers the drop zones for it.
/// </summary>
public class InventoryItems : MemberList {
	public static InventoryItems Instance;
	public Vector3 Top = new Vector3(0, 150, 0);
	public float CardOffset = 60;
	public int VisibleMembers = 5;
	public GameObject HelpWindow;

	/// <summary>
	/// True once Start has set the list up.
	/// </summary>
	public bool Init;

	void Awake() {
		Instance = this;
	}

	void Start() {
		SetParametersVertical(Top, CardOffset, VisibleMembers);
		Load(OnlineBuffer.Instance.ClothAtUnit.Count);
		Init = true;
	}

	/// <summary>
	/// Reloads on later openings; the first one comes before Start, when Load is still ignored.
	/// </summary>
	void OnEnable() {
		Load(OnlineBuffer.Instance.ClothAtUnit.Count);
	}

	public void OpenHelpWindow(bool open) {
		HelpWindow.SetActive(open);
	}
}
