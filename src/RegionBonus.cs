/// <summary>
/// Income of one region.
/// </summary>
public class RegionBonus {
	public int GoldMin;
	public int CrystalMin;
}
