using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The optional tutorials: one runs at a time, at a step, and shows the hint object the scene set for
/// that step. The windows report what the player did; a finished tutorial is told to the server and
/// never starts again.
/// </summary>
public class AdditionalTutor : MonoBehaviour {
	public enum TutorialType { Train1, OpenInfoTnventory, LevelUp1, LevelUp2, AddCloth, Build1, CityCapture1, CollectTax }

	/// <summary>
	/// A hint object of the scene, shown while its tutorial is at its step.
	/// </summary>
	[System.Serializable]
	public class Hint {
		public TutorialType Type;
		public int Step;
		public GameObject Target;
	}

	public static AdditionalTutor Instance;

	public List<Hint> Hints = new List<Hint>();

	public bool Running;
	public TutorialType Current;
	public int Step;

	/// <summary>
	/// The last step of each tutorial, by type: the highest step the windows report. Moving on from it,
	/// or leaving it, finishes the tutorial.
	/// </summary>
	private static readonly int[] LastSteps = { 4, 1, 1, 2, 2, 3, 2, 3 };

	private List<int> finished = new List<int>();

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Adds the tutorials the server has recorded as finished.
	/// </summary>
	public void SetFinished(List<int> types) {
		foreach (int type in types) {
			if (!finished.Contains(type)) finished.Add(type);
		}
	}

	/// <summary>
	/// The player did what the step asks: the tutorial running at that step moves on. A step-1 report
	/// starts its tutorial when none runs (LevelUp1 starts only from checkHeroLevelUp), and the same
	/// report moves it on.
	/// </summary>
	public void actionTutorial(TutorialType type, int step) {
		if (!Running && step == 1 && type != TutorialType.LevelUp1 && !finished.Contains((int)type)) {
			Begin(type);
		}
		if (Running && Current == type && Step == step) {
			if (step == LastSteps[(int)type]) sendEndTutor(type);
			else SetStep(step + 1);
		}
	}

	/// <summary>
	/// Stays on the step while repeat holds (Train1 while free trainings are left), else moves on.
	/// </summary>
	public void actionTutorialRepeating(TutorialType type, int step, bool repeat) {
		if (!repeat) actionTutorial(type, step);
	}

	/// <summary>
	/// The player left the window of that step: the tutorial steps back, or finishes when it was at its
	/// last step.
	/// </summary>
	public void checkTutorialCancel(TutorialType type, int step) {
		if (Running && Current == type && Step == step) {
			if (step == LastSteps[(int)type]) sendEndTutor(type);
			else SetStep(step - 1);
		}
	}

	public void allBuildCheck(int step, bool cancel = false) {
		if (cancel) checkTutorialCancel(TutorialType.Build1, step);
		else actionTutorial(TutorialType.Build1, step);
	}

	public void allCaptureCheck(int step, bool cancel) {
		if (cancel) checkTutorialCancel(TutorialType.CityCapture1, step);
		else actionTutorial(TutorialType.CityCapture1, step);
	}

	/// <summary>
	/// Starts LevelUp1 when a team hero can level up, that is when its level is below the player's.
	/// </summary>
	public void checkHeroLevelUp() {
		if (Running || finished.Contains((int)TutorialType.LevelUp1)) return;
		for (int i = 0; i < Player.Instance.getHeroesCount(); i++) {
			Hero hero = Player.Instance.getHeroAtIndex(i);
			if (hero.isChoosen && hero.Level < Player.Instance.Level) {
				Begin(TutorialType.LevelUp1);
				return;
			}
		}
	}

	/// <summary>
	/// Finishes the tutorial once: the server records it and its hints hide.
	/// </summary>
	public void sendEndTutor(TutorialType type) {
		if (finished.Contains((int)type)) return;
		finished.Add((int)type);
		if (Running && Current == type) {
			Running = false;
			ShowHints();
		}
		ServerController.Instance.EndAdditionalTutor((int)type);
	}

	private void Begin(TutorialType type) {
		Running = true;
		Current = type;
		SetStep(1);
	}

	private void SetStep(int step) {
		Step = step;
		ShowHints();
	}

	private void ShowHints() {
		foreach (Hint hint in Hints) {
			hint.Target.SetActive(Running && hint.Type == Current && hint.Step == Step);
		}
	}
}
