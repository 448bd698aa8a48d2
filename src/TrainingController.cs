using UnityEngine;

/// <summary>
/// Tells which trainings the player's level unlocks.
/// </summary>
public class TrainingController : MonoBehaviour {
	public static TrainingController Instance;

	void Awake() {
		Instance = this;
	}

	public bool IsTrainingUnlocked(int trainingID) {
		TrainingStats stats = BalanceController.Instance.GetTrainingStats(trainingID);
		return stats != null && Player.Instance.Level >= stats.Level;
	}
}
