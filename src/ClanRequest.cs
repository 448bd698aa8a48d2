/// <summary>
/// A player's request to join the player's clan, shown in the clan channel.
/// </summary>
public class ClanRequest : ChatMessage {
	public int ID;
}
