using UnityEngine;

/// <summary>
/// Base of the cards a MemberList pools: the list gives each its index and shows or hides it.
/// </summary>
public class ListMember : MonoBehaviour {
	public int Index;

	/// <summary>
	/// Takes the index of the entry this card shows, then redraws.
	/// </summary>
	public void SetData(int index) {
		Index = index;
		UpdateInfo();
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Press() {
		MakeSelected();
	}

	public void Reset() {
		MakeReset();
	}

	public virtual void SetType(int type) {
	}

	public virtual void MakeSelected() {
	}

	public virtual void MakeReset() {
	}

	public virtual void UpdateInfo() {
	}
}
