/// <summary>
/// The chat message a card hands to the action panel, so its buttons act on that message.
/// </summary>
public class ChatMessageNew {
	public ChatMessage AllMessageInfo;
}
