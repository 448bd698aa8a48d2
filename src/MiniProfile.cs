using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small card of one of the player's heroes (the Index-th) in the inventory's hero list.
/// </summary>
public class MiniProfile : ListMember {
	public Text NameLabel;
	public int HeroID;

	public override void UpdateInfo() {
		Hero hero = Player.Instance.getHeroAtIndex(Index);
		HeroID = hero.ID;
		NameLabel.text = hero.FullName;
	}

	public override void MakeSelected() {
		GetComponent<Image>().sprite = GetComponent<ButtonState>().selectedSprite;
	}

	public override void MakeReset() {
		GetComponent<Image>().sprite = GetComponent<ButtonState>().normalSprite;
	}
}
