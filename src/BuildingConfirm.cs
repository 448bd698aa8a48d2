/*
 * Asks in message window 8 before building. SetBuildInfo shows a building type's name and price
 * and keeps the type; Yes then builds that type through BuildingsWindow and closes the window.
 * SetBuildInfo must therefore run first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message window 8: asks before building, showing the building's name and price.
/// </summary>
public class BuildingConfirm : ConfirmationWindow {
	public Text BuildingName;
	public Text PriceText;
	/// <summary>
	/// State 0 gold, 1 crystals.
	/// </summary>
	public ImageSwitcher PriceIcon;

	private int TypeID;

	public void SetBuildInfo(int typeID) {
		TypeID = typeID;
		BuildingInfo info = BalanceController.Instance.GetBuildingInfo(typeID);
		BuildingName.text = TextController.Instance.getText(info.Name);
		BuildingPrice price = info.GetPrice();
		// A gold price above zero is shown even when a crystal price is set too.
		if (price.ConditionGold > 0) {
			PriceText.text = price.ConditionGold.ToString();
			PriceIcon.SetState(0);
		} else {
			PriceText.text = price.ConditionCrystal.ToString();
			PriceIcon.SetState(1);
		}
	}

	public void Yes() {
		BuildingsWindow.Instance.Build(TypeID);
		Interface.Instance.CloseMessageWindow(8);
	}

	public void No() {
		Interface.Instance.CloseMessageWindow(8);
	}
}
