/*
 * A single training choice button. On enable it shows its training's localized name, and Train
 * asks Interface to train it. Select, Deselect and SetDisabled swap its sprite for ones held by
 * TrainingWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingButton : MonoBehaviour
{
	private Button button;

	public Text NameLabel;
	public int TrainingID = 1;
	private bool Avaliable = false;

	void Start()
	{
		button = gameObject.GetComponent<Button>();
	}

	void OnEnable()
	{
		TrainingStats stat = BalanceController.Instance.GetTrainingStats(TrainingID);

		if (stat != null)
		{
			string name = TextController.Instance.getText(stat.Name);
			NameLabel.text = name;
		}
	}

	public void Train()
	{
		if (TrainingID != 0)
		{
			AdditionalTutor.Instance.actionTutorialRepeating(AdditionalTutor.TutorialType.Train1, 3, BalanceController.FreeTrainCount>0);
			Interface.Instance.TrainHero(TrainingID);
		}
	}

	public void SetAvaliable(bool value)
	{
		// Moving from unavailable to available restores the normal sprite that SetDisabled
		// replaced.
		if (!Avaliable && value)
		{
			Deselect();
		}
		Avaliable = value;
	}

	public void Select()
	{
		if (button == null)
		{
			button = gameObject.GetComponent<Button>();
		}
		if (button != null)
		{
			button.image.sprite = TrainingWindow.Instance.SelectedButton;
			// The hash becomes RefreshButtons' pressed argument, so this button keeps its selected
			// sprite while the others are deselected.
			SendMessageUpwards("RefreshButtons", this.GetHashCode());
		}

		// Selecting a training completes tutorial step 17.
		if (TutorialController.InProgress && TutorialController.Step == 17)
		{
			TutorialController.Instance.FinishStep(17);
		}
	}

	public void Deselect()
	{
		if (button == null)
		{
			button = gameObject.GetComponent<Button>();
		}
		button.image.sprite = TrainingWindow.Instance.NormalButton;
	}

	public void SetDisabled()
	{
		if (button == null)
		{
			button = gameObject.GetComponent<Button>();
		}
		if (button != null)
		{
			button.image.sprite = TrainingWindow.Instance.DisabledButton;
		}
	}
}
