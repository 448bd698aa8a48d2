using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message window 3: asks to sell a hero, showing its name and the gold it brings.
/// </summary>
public class PurchaseConfirm : ConfirmationWindow {
	public Text PriceLabel;

	public void SetInfo(string name, int price) {
		SetData(name);
		PriceLabel.text = price.ToString();
	}
}
