using System.Collections.Generic;

/// <summary>
/// A quest fraction: its quests in order and the player's reputation with it.
/// </summary>
public class QuestGroup {
	public int ID;
	public int Reputation;
	public int MaxReputation;
	public List<Quest> Quests = new List<Quest>();

	public int GetQuestCount() {
		return Quests.Count;
	}

	public Quest GetFirst() {
		return Quests.Count > 0 ? Quests[0] : null;
	}

	/// <summary>
	/// The quest after the one with that id; null at the end or for an unknown id.
	/// </summary>
	public Quest GetNext(int id) {
		int index = Quests.FindIndex(q => q.ID == id);
		return index >= 0 && index + 1 < Quests.Count ? Quests[index + 1] : null;
	}

	public Quest GetPrev(int id) {
		int index = Quests.FindIndex(q => q.ID == id);
		return index > 0 ? Quests[index - 1] : null;
	}
}
