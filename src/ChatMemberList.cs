using UnityEngine;

/// <summary>
/// A MemberList of chat cards that can drop a card and scroll to the newest message.
/// </summary>
public class ChatMemberList : MemberList {
	public void RemoveCard(int index) {
		if (index >= 0 && index < CardList.Count) {
			CardList[index].Hide();
		}
	}

	/// <summary>
	/// Moves the list to its scroll limit, where the last message shows.
	/// </summary>
	public void ScrollToEnd() {
		if (Initialized) {
			SlideArea.StopMovement();
			Vector3 position = SlideObject.transform.localPosition;
			position.y = MaxBottom;
			SlideObject.transform.localPosition = position;
		}
	}
}
