using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main tutorial: the step in progress (from the server's user data), its window, and moving on
/// when a window reports the step done.
/// </summary>
public class TutorialController : MonoBehaviour {
	public static TutorialController Instance;
	public static bool InProgress;
	public static int Step;

	/// <summary>
	/// One window per step, matched by its Code.
	/// </summary>
	public List<TutorialWindow> Windows = new List<TutorialWindow>();

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Sets the step from the server and shows its window; 0 ends the tutorial.
	/// </summary>
	public void SetStep(int step) {
		Step = step;
		InProgress = step > 0;
		foreach (TutorialWindow window in Windows) {
			window.gameObject.SetActive(InProgress && window.Code == step);
		}
	}

	/// <summary>
	/// Finishing the step in progress pays its rewards through the server and moves on to the next
	/// step of the balance's list; after the last one the tutorial ends.
	/// </summary>
	public void FinishStep(int step) {
		if (!InProgress || Step != step) return;
		ServerController.Instance.FinishTutorialStep(step);
		List<Tutorial> steps = BalanceController.Instance.Tutorials;
		int index = steps.FindIndex(t => t.ID == step);
		SetStep(index >= 0 && index + 1 < steps.Count ? steps[index + 1].ID : 0);
	}
}
