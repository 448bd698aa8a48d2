using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message window 4: asks to consume one hero into another, showing the stat that grows and by how much.
/// </summary>
public class UseConfirm : ConfirmationWindow {
	public Image StatIcon;
	public Text XPLabel;

	public void SetInfo(string msg, int statID, int xp) {
		SetData(msg);
		StatIcon.sprite = Storage.Instance.GetStatIcon(statID);
		XPLabel.text = "+" + xp;
	}
}
