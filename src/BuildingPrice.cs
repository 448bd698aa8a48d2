/// <summary>
/// Cost of a building: gold or crystals.
/// </summary>
public class BuildingPrice {
	public int ConditionGold;
	public int ConditionCrystal;
}
