/*
 * Plain description of one tutorial step: identity, display text, a step condition, and the gold,
 * gems, dust, experience and item it rewards.
 */
using UnityEngine;

public class Tutorial  {
    public int ID;
    public string NameTutorial;
    public string Description;
    public bool isAdditionalTutorial;
		public bool isWaitForReward;
    public int ConditionStepID;
		public int RewardGold;
		public int RewardGems;
		public int RewardMagicDust;
		public int RewardExp;
		public int RewardItemID;
		public int RewardItemCount;
		
		public Tutorial () {
		}
}
