using System.Collections.Generic;

/// <summary>
/// A clan war region: its income by clan level and when the clan took it.
/// </summary>
public class ClanWarRegion {
	public int ID;
	public int CaptureTime;
	public Dictionary<int, RegionBonus> Bonuses = new Dictionary<int, RegionBonus>();

	/// <summary>
	/// The bonus at that clan level; null when the level is unknown.
	/// </summary>
	public RegionBonus GetBonus(int level) {
		return Bonuses.ContainsKey(level) ? Bonuses[level] : null;
	}
}
