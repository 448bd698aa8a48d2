/// <summary>
/// Clan level data: the share of clan tax each rank gets on top.
/// </summary>
public class ClanLevelInfo {
	public int level;
	public float tax_bonus_leader;
	public float tax_bonus_coleader;
	public float tax_bonus_member;
}
