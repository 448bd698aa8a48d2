/*
 * Scene-wide singleton that tracks the selected quest group and quest. It answers quest, timer and
 * reputation queries by looking up groups in BalanceController. When the group is missing, lookups
 * return null, zero or Neutral.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestController : MonoBehaviour {

	public static QuestController Instance;

	public ObscuredInt currentFraction;
	public ObscuredInt currentQuestID;
	public ObscuredInt CurrentQuestDynamicID;

	void Awake(){

		// Only the first instance registers; later ones leave Instance unchanged and are not
		// destroyed.
		if(Instance == null){
			Instance = this;
		}
	}



	public int SelectedQuest {
		get { return CurrentQuestDynamicID; }
		set { CurrentQuestDynamicID = value; }
	}

	/// <summary>
	/// Seconds until the next quest point: the time since the last point, modulo the cooldown,
	/// subtracted from the cooldown. For example, a cooldown of 600 and 1450 elapsed gives 600 -
	/// 250 = 350. For non-negative elapsed time the result lies between 1 and the cooldown.
	/// </summary>
	public int GetQuestTimer () {
		int nextTime = 0;
		int currentTime = OnlineBuffer.ServerTime;
		nextTime = currentTime - OnlineBuffer.Instance.LastQuestPointTime;
		nextTime = nextTime % BalanceController.QuestPointCooldown;
		nextTime = BalanceController.QuestPointCooldown - nextTime;
		return nextTime;
	}

	public int getQuestCount(int group_id){
		QuestGroup questgroup = BalanceController.Instance.GetQuestGroup (group_id);
		if (questgroup != null) {
			return questgroup.GetQuestCount ();
		}
		return 0;
	}

	public int GetGroupCount(){
		return BalanceController.Instance.QuestGroupList.Count;
	}

	public void SetFraction( int fraction ){
		currentFraction = fraction;
		// getFirstQuest returns null for an unknown group, so this line then throws
		// NullReferenceException after currentFraction is already set.
		currentQuestID = getFirstQuest(fraction).ID;
	}

	public Quest getFirstQuest( int group_id ){
		if (BalanceController.Instance.QuestGroupList.ContainsKey (group_id)) {
			Quest quest = BalanceController.Instance.QuestGroupList [group_id].GetFirst();
			return quest;
		}
		return null;
	}

	public Quest getNext(int quest_id, int group_id){
		QuestGroup questgroup = BalanceController.Instance.GetQuestGroup (group_id);
		if (questgroup != null) {
			return questgroup.GetNext(quest_id);
		} 
		return null;
	}

	public Quest getPrev(int quest_id, int group_id){
		QuestGroup questgroup = BalanceController.Instance.GetQuestGroup (group_id);
		if (questgroup == null) {
			return null;
		}
		Quest quest = questgroup.GetPrev (quest_id);
		return quest;
	}

	public Quest getQuest(int group_id, int id){
		if (BalanceController.Instance.QuestGroupList.ContainsKey (group_id)) {
			Quest quest = BalanceController.Instance.QuestGroupList [group_id].Quests.Find (q => q.ID == id);
			return quest;
		}
		return null;
	}

	/// <summary>
	/// Uses currentFraction as the group id, so the result follows whatever SetFraction last
	/// stored.
	/// </summary>
	public int GetCurrentReputation(){
		QuestGroup questgroup = BalanceController.Instance.GetQuestGroup (currentFraction);
		if (questgroup != null) {
			return questgroup.Reputation;
		}
		return 0;
	}

	public Enums.Reputation getReputation(int reputation, int group_id){
		QuestGroup questgroup = BalanceController.Instance.GetQuestGroup (group_id);

		if ( questgroup == null ){
			return Enums.Reputation.Neutral;
		}
		int maxReputataion = questgroup.MaxReputation;
		// Ratio of reputation to the group maximum; for example, 40 of 100 gives 0.4, which is
		// Friendly. A maximum of zero makes the ratio infinite or NaN, and both fall through to
		// Honorable.
		float percentRep = (float)reputation / (float)maxReputataion;
		Enums.Reputation currentReputation = Enums.Reputation.Neutral;
		if( percentRep < 0.1f ){
			currentReputation = Enums.Reputation.Neutral;
		}else if( percentRep < 0.50f ){
			currentReputation = Enums.Reputation.Friendly;
		}else if ( percentRep < 1f ) {
			currentReputation = Enums.Reputation.Respect;
		}else{
			currentReputation = Enums.Reputation.Honorable;
		}
		return currentReputation;

	}


}
