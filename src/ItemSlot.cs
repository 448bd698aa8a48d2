/*
 * UpdateInfo picks its item by position among ClothAtUnit's values; the two overrides swap the
 * card's sprite for ButtonState's selected or normal one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory card of one item of OnlineBuffer.ClothAtUnit (the Index-th).
/// </summary>
public class ItemSlot : ListMember {
	public Text IDLabel;
	public Item MyItem;

	public override void UpdateInfo() {
		// Index must be below the item count, or the list indexer throws.
		MyItem = new List<Item>(OnlineBuffer.Instance.ClothAtUnit.Values)[Index];
		IDLabel.text = MyItem.itemID.ToString();
	}

	public override void MakeSelected() {
		GetComponent<Image>().sprite = GetComponent<ButtonState>().selectedSprite;
	}

	public override void MakeReset() {
		GetComponent<Image>().sprite = GetComponent<ButtonState>().normalSprite;
	}
}
