using System.Collections.Generic;

/// <summary>
/// A clan with its members.
/// </summary>
public class Clan {
	public int ClanID;
	public string Name;
	public int Level;
	public int Glory;
	public List<Player.PublicData> Members = new List<Player.PublicData>();
}
