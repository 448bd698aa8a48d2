using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the six hero cards of the team screen. A click picks the hero for TeamManager's buttons, or,
/// in use mode, the hero to consume into.
/// </summary>
public class CardHeroTeam : MonoBehaviour {
	public Text NameLabel;
	public Text LevelLabel;
	public Image ClassIcon;
	public GameObject TeamMark;

	private Hero CurrentHero;

	public void SetHero(Hero hero) {
		CurrentHero = hero;
	}

	public void UpdateWindow() {
		NameLabel.text = CurrentHero.FullName;
		LevelLabel.text = CurrentHero.Level.ToString();
		ClassIcon.sprite = Storage.Instance.GetClassIcon(CurrentHero.HeroSubClass != 0 ? CurrentHero.HeroSubClass : CurrentHero.BasicClass);
		TeamMark.SetActive((bool)CurrentHero.isChoosen);
	}

	public void ShowCard() {
		gameObject.SetActive(true);
	}

	public void HideCard() {
		gameObject.SetActive(false);
	}

	public void SetNormal() {
		Image background = GetComponent<Image>();
		background.sprite = TeamManager.Instance.SpriteNormal;
		background.color = Color.white;
	}

	public void SetUseSelect() {
		GetComponent<Image>().sprite = TeamManager.Instance.SpriteSelected;
	}

	/// <summary>
	/// Marks this card as a target for the picked hero, or as already upgraded by consuming; the picked
	/// hero's own card keeps its use-select look.
	/// </summary>
	public void CheckUsability(int pickedID) {
		if (CurrentHero != null && CurrentHero.ID != pickedID) {
			GetComponent<Image>().color = (bool)CurrentHero.ConsumeUpgraded ? TeamManager.Instance.UpgradedColor : TeamManager.Instance.UseSelectColor;
		}
	}

	public void OnClick() {
		TeamManager team = TeamManager.Instance;
		if (team.StartHeroUse) {
			team.UseCurrentHero(CurrentHero);
		} else {
			team.SetCurrentHero(CurrentHero);
			team.SetCurrentCard(this);
			team.ShowButtons();
		}
	}
}
