using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player over OnlineBuffer's user data: resources, roster and team.
/// </summary>
public class Player : MonoBehaviour {
	public static Player Instance;

	/// <summary>
	/// Public stats of another player, as a profile or clan member shows them.
	/// </summary>
	public class PublicData : PublicUser {
	}

	void Awake() {
		Instance = this;
	}

	private UserData Data {
		get { return OnlineBuffer.Instance.CurrentUserData; }
	}

	private List<Hero> Heroes {
		get { return Data.HeroesList; }
	}

	public int Gold { get { return Data.gold; } }
	public int Crystals { get { return Data.gems; } }
	public int Level { get { return Data.level; } }
	public int TrainingPoints { get { return Data.training_points; } }
	public int MaxTrainPoints { get { return Data.maxTrainingPoints; } }
	public int TeamSlots { get { return Data.TeamSlots; } }

	public void SpendCrystals(int amount) {
		Data.gems = Data.gems - amount;
	}

	public int GetLastClanTaxTime() {
		return Data.last_clan_tax_timestamp;
	}

	public int getHeroesCount() {
		return Heroes.Count;
	}

	public Hero getHeroAtIndex(int index) {
		return index >= 0 && index < Heroes.Count ? Heroes[index] : null;
	}

	public int getTeamCount() {
		return Heroes.FindAll(h => (bool)h.isChoosen).Count;
	}

	public Hero getNextHero(Hero hero) {
		return Step(hero, 1);
	}

	public Hero getPrevHero(Hero hero) {
		return Step(hero, -1);
	}

	private Hero Step(Hero hero, int direction) {
		if (Heroes.Count == 0) return null;
		int index = Heroes.IndexOf(hero);
		return Heroes[(index + direction + Heroes.Count) % Heroes.Count];
	}

	/// <summary>
	/// Adds the hero to the team while a team slot is free.
	/// </summary>
	public void AddToTeam(Hero hero) {
		if (getTeamCount() < TeamSlots) {
			ServerController.Instance.SetHeroTeam(hero.ID, true);
		}
	}

	public void RemoveFromTeam(Hero hero) {
		ServerController.Instance.SetHeroTeam(hero.ID, false);
	}

	/// <summary>
	/// Health and attack of each hero (the roster when none are given) from its stats raised by its
	/// class bonuses: health from strength, attack from the primary stat and the level.
	/// </summary>
	public void UpdateHeroParameters(List<Hero> heroes = null) {
		BalanceController balance = BalanceController.Instance;
		foreach (Hero hero in heroes ?? Heroes) {
			float[] stats = { 0, hero.Strength, hero.Agility, hero.Intellect, hero.Speed };
			if (hero.HeroSubClass != 0) {
				BonusEffect bonus = balance.GetClassBonus(hero.HeroSubClass);
				for (int i = 0; i < bonus.GetCount(); i++) {
					StatNode node = bonus.GetEffectAtIndex(i);
					if (node.ID > 0 && node.ID < stats.Length) stats[node.ID] *= 1 + node.Value / 100f;
				}
			}
			hero.Health = Mathf.RoundToInt(balance.HealthBase + stats[1] * balance.HealthPerStrength);
			float primary = hero.PrimaryStatID > 0 && hero.PrimaryStatID < stats.Length ? stats[hero.PrimaryStatID] : 0;
			hero.AttackPower = primary * balance.AttackPerPrimary + hero.Level * balance.AttackPerLevel;
		}
	}

	/// <summary>
	/// Asks the server for another player's profile; the reply opens the profile view.
	/// </summary>
	public void OpenMemberProfile(int userID) {
		ServerController.Instance.GetUserProfile(userID);
	}
}
