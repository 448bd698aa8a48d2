/// <summary>
/// A building the player put up in one of his cities.
/// </summary>
public class CityBuilding {
	public int TypeID;
	public int UserCityID;
}
