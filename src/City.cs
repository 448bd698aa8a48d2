using System.Collections.Generic;

/// <summary>
/// A city of the world map: its rewards, the enemy team that holds it and the player's buildings.
/// </summary>
public class City {
	public int ID;
	public int UserCityID;
	public string Name;
	public string Description;
	public int CityType;
	public BuildingStatus Status;
	public int GoldIncome;
	public int RewardXP;
	public int RewardGold;
	public int RewardCrystals;
	public int OccupationPrice;
	public int MaxBuildings;
	public List<Hero> NPCList = new List<Hero>();
	public List<CityBuilding> Buildings = new List<CityBuilding>();

	/// <summary>
	/// Sum of all stats of the enemy team.
	/// </summary>
	public int GetNPCStatSum() {
		int sum = 0;
		foreach (Hero hero in NPCList) {
			sum += hero.Strength + hero.Agility + hero.Intellect + hero.Speed;
		}
		return sum;
	}

	public int GetMaxBuildings() {
		return MaxBuildings;
	}

	public int GetBuildingCount() {
		return Buildings.Count;
	}

	public bool IsCanBuildMore() {
		return GetBuildingCount() < GetMaxBuildings();
	}
}
