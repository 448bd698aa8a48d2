/// <summary>
/// Shared game enums; the nested ones are read as Enums.X.
/// </summary>
public class Enums {
	public enum Reputation { Neutral, Friendly, Respect, Honorable }
	public enum ProfileType { Dynamic }
	public enum BasicType { Balanced_1, Balanced_2, OffMind_1, OffMind_2 }
}

public enum ResourceType { Gold, Crystals }

public enum BuildingStatus { Avaliable, Captured, Riot }

public enum BattleType { Event, City, Riot }

public enum TypeOfEvent { Battle, Exchange }

public enum MsgType { Damage, Crit }

public enum ChatType { General, Locale, Clan }

public enum ClanViewType { Preview }

public enum AddItemInCellType { Clear, All, One }

/// <summary>
/// Clan roles as the server sends them.
/// </summary>
public static class ClanRank {
	public const int Member = 1;
	public const int Coleader = 2;
	public const int Leader = 3;
}
