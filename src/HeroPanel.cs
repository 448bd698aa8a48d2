using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel of hero cards: card i shows the player's hero i, cards past the roster are hidden.
/// </summary>
public class HeroPanel : MonoBehaviour {
	public static HeroPanel Instance;
	public List<HeroCard> Cards = new List<HeroCard>();
	public GameObject AddTeamHint;

	void Awake() {
		Instance = this;
	}

	void Start() {
		MainController.OnProfileChanged += UpdateCards;
		UpdateCards();
	}

	void OnDestroy() {
		MainController.OnProfileChanged -= UpdateCards;
	}

	private void UpdateCards() {
		for (int i = 0; i < Cards.Count; i++) {
			Hero hero = Player.Instance.getHeroAtIndex(i);
			if (hero != null) {
				Cards[i].SetHero(hero);
			}
			Cards[i].gameObject.SetActive(hero != null);
		}
	}

	public void HideAddTeamHint() {
		AddTeamHint.SetActive(false);
	}
}
