using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle screen's profiles: one BattleProfile per hero, the player's team on the left panel and
/// the enemies on the right, and the class icon templates they copy.
/// </summary>
public class BattleInterface : MonoBehaviour {
	public static BattleInterface Instance;

	public GameObject ProfilePrefab;
	public Transform LeftPanel;
	public Transform RightPanel;
	public List<BattleIcon> HeroIcons = new List<BattleIcon>();
	public List<BattleProfile> Profiles = new List<BattleProfile>();

	void Awake() {
		Instance = this;
	}

	public BattleIcon GetHeroIcon(int basicClass) {
		return HeroIcons.Find(icon => icon.BasicClass == basicClass);
	}

	/// <summary>
	/// Replaces the profiles of the last battle.
	/// </summary>
	public void CreateProfiles(List<HeroAI> team, List<HeroAI> enemies) {
		foreach (BattleProfile profile in Profiles) {
			Destroy(profile.gameObject);
		}
		Profiles.Clear();
		foreach (HeroAI hero in team) {
			AddProfile(hero, LeftPanel);
		}
		foreach (HeroAI hero in enemies) {
			AddProfile(hero, RightPanel);
		}
	}

	private void AddProfile(HeroAI hero, Transform panel) {
		GameObject ob = Instantiate(ProfilePrefab);
		ob.transform.SetParent(panel, false);
		ob.SetActive(true);
		BattleProfile profile = ob.GetComponent<BattleProfile>();
		profile.SetHero(hero);
		profile.SetStars(hero.GetHeroProfile().RareLevel);
		Profiles.Add(profile);
	}
}
