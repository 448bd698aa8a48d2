/// <summary>
/// Static data of one building type from balance.json.
/// </summary>
public class BuildingInfo {
	public int ID;
	public string Name;
	public int GoldReward;
	public int CrystalReward;
	public int TrainingPoints;
	public int DustReward;
	public int QuestPoints;
	public int ExpReward;

	/// <summary>
	/// Looks in the city with that user city ID for a building of this type.
	/// </summary>
	public bool HasBuildingInCity(int userCityID, out CityBuilding building) {
		building = null;
		foreach (City city in WorldController.Instance.Cities) {
			if (city.UserCityID == userCityID) {
				building = city.Buildings.Find(b => b.TypeID == ID);
			}
		}
		return building != null;
	}

	/// <summary>
	/// Price of the next building in the current city, by how many it already holds; null past the
	/// price list.
	/// </summary>
	public BuildingPrice GetPrice() {
		int count = WorldController.Instance.CurrentCity.GetBuildingCount();
		if (count < BalanceController.Instance.BuildingPrices.Count) {
			return BalanceController.Instance.BuildingPrices[count];
		}
		return null;
	}
}
