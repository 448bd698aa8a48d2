/// <summary>
/// A clan's invitation to the player, shown in the clan channel.
/// </summary>
public class ClanInvite : ChatMessage {
	public int ID;
	public int ClanLevel;
	public int ClanGlory;
}
