using UnityEngine;

/// <summary>
/// The chat ban window: its button bans the author of the message whose card was pressed last.
/// </summary>
public class ChatBanController : MonoBehaviour {
	public static ChatBanController Instance;

	/// <summary>
	/// The user to ban; ChatList sets it when a card's action panel opens.
	/// </summary>
	public int IdTarget;

	void Awake() {
		Instance = this;
	}

	public void BanUser() {
		ServerController.Instance.BanChatUser(IdTarget);
		gameObject.SetActive(false);
	}
}
