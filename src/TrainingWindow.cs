/*
 * Shows the selected hero's stats and training points, and lets the player pick among training IDs
 * 1 to 24, split into four tabs of six. Each tab setter picks the ID range, clears the selection
 * through RefreshButtons(0) and shows the matching group. RefreshButtons fills the cost panel,
 * description and bonus labels for Interface.selectedTraining and updates each button in range.
 * When the profile changes, OnTrainFinish redraws with the remembered pressed button and pulses
 * the labels of the stats the training raises.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TrainingWindow : MonoBehaviour
{
	public static TrainingWindow Instance;

	private Vector3 HeroScale = new Vector3(0.7f, 0.7f, 1.0f);

	public ColorBar Bar;

	public Text StrLabel;
	public Text AgLabel;
	public Text IntLabel;
	public Text SpeedLabel;

	public Text Bonus1Label;
	public Text Bonus2Label;
	public Text Bonus3Label;
	public Text Bonus4Label;

	public GameObject EasyTrainings;
	public GameObject MediumTrainings;
	public GameObject HardTrainings;
	public GameObject UltraTrainings;

	public Button EasyButton;
	public Button MediumButton;
	public Button HardButton;
	public Button UltraButton;

	public Sprite NormalButton;
	public Sprite SelectedButton;
	public Sprite DisabledButton;

	public Text TrainPointsLabel;
	public Text LevelLabel;
	public Text NameLabel;
	public Text TPCostLabel;
	public Text CrystalsCost;

	public Text TrainingLabel;
	public Text GoldLabel;

	public HeroProfile ProfileObject;

	/// <summary>
	/// MinID to MaxID is the current tab's range; RefreshButtons touches only buttons inside it.
	/// pressedButton holds the hash of the pressed TrainingButton, and 0 means none.
	/// </summary>
	private int TabIndex = 1;
	private int pressedButton = 0;
	private int MinID = 1;
	private int MaxID = 24;

	public Text DescLabel;
	public GameObject TrainingButton;
	public GameObject CostPanel;
	public List<TrainingButton> ButtonList = new List<TrainingButton>();

	public GameObject PaidPanel;
	public Animator bookAnimator;
	public Animator[] labelsAnimators;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	private void Start()
	{
		MainController.OnProfileChanged += OnTrainFinish;
		ResetBonusLabels();
	}

	private void OnDestroy()
	{
		MainController.OnProfileChanged -= OnTrainFinish;
	}

	private void ResetBonusLabels()
	{
		Bonus1Label.text = string.Empty;
		Bonus2Label.text = string.Empty;
		Bonus3Label.text = string.Empty;
		Bonus4Label.text = string.Empty;
	}

	void OnEnable()
	{
		pressedButton = 1;
		Player.Instance.UpdateHeroParameters();

		ResetBonusLabels();
		// UpdateProfile(0) clears the selected training before the Easy tab is shown.
		UpdateProfile(0);
		SetEasy();
	}

	void OnDisable()
	{
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.Train1, 3);
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.Train1, 4);
	}

	private void OnTrainFinish()
	{
		if (Instance != null)
		{
			if (gameObject.activeInHierarchy)
			{
				// Passing the stored hash keeps the pressed button highlighted after the redraw.
				UpdateProfile(pressedButton);
				RefreshButtons(pressedButton);
				bookAnimator.SetTrigger("Pulse");

				// With no training selected (ID 0) there are no stats and no label pulses.
				TrainingStats stat = BalanceController.Instance.GetTrainingStats(Interface.Instance.selectedTraining);

				if(stat != null && stat.StatList.STR > 0)
				{
					labelsAnimators[0].SetTrigger("Pulse");
				}
				if (stat != null && stat.StatList.AGIL > 0)
				{
					labelsAnimators[1].SetTrigger("Pulse");
				}
				if (stat != null && stat.StatList.INT > 0)
				{
					labelsAnimators[2].SetTrigger("Pulse");
				}
				if (stat != null && stat.StatList.SPEED > 0)
				{
					labelsAnimators[3].SetTrigger("Pulse");
				}

				AdditionalTutor.Instance.checkHeroLevelUp();
			}
		}
	}

	public void BuyTrainingPoints()
	{
		Interface.Instance.OpenTrainingShop();
	}

	/// <summary>
	/// Tab n covers IDs 6n−5 to 6n; tab 3 gives 13 to 18. Any other id changes only TabIndex.
	/// </summary>
	private void SetTab(int id)
	{
		TabIndex = id;
		if (id == 1)
		{
			MinID = 1;
			MaxID = 6;
		}
		else if (id == 2)
		{
			MinID = 7;
			MaxID = 12;
		}
		else if (id == 3)
		{
			MinID = 13;
			MaxID = 18;
		}
		else if (id == 4)
		{
			MinID = 19;
			MaxID = 24;
		}
	}

	private void UpdateProfile(int selected)
	{
		if (Interface.Instance.SelectedHero != null)
		{
			Hero hero = Interface.Instance.SelectedHero;
			ProfileObject.SetScale(HeroScale);
			// The last argument is true for heroes of rare level 4 and above.
			ProfileObject.UpdateProfile(hero, Enums.ProfileType.Dynamic, hero.RareLevel >= 4);

			StrLabel.text = hero.Strength.ToString();
			AgLabel.text = hero.Agility.ToString();
			IntLabel.text = hero.Intellect.ToString();
			SpeedLabel.text = hero.Speed.ToString();
			LevelLabel.text = hero.Level.ToString();

			NameLabel.text = hero.FullName.ToUpper();
			TrainPointsLabel.text = Player.Instance.TrainingPoints.ToString() + "/" + Player.Instance.MaxTrainPoints;
			// For example, 30 of 120 points gives 0.25.
			float progress = (float)Player.Instance.TrainingPoints / (float)Player.Instance.MaxTrainPoints;
			Bar.SetProgress(progress);

			// Only a reset call (0) clears the selected training; the refresh after training keeps
			// it.
			if (selected == 0)
			{
				TrainingLabel.text = string.Empty;
				Interface.Instance.selectedTraining = 0;
			}
		}
	}

	public void LoadBonusLabels()
	{
		// Called only when selectedTraining is non-zero. Each bonus shows as +n, or blank when it
		// is zero.
		TrainingStats stat = BalanceController.Instance.GetTrainingStats(Interface.Instance.selectedTraining);

		Bonus1Label.text = stat.StatList.STR > 0 ? "+" + stat.StatList.STR : string.Empty;
		Bonus2Label.text = stat.StatList.AGIL > 0 ? "+" + stat.StatList.AGIL : string.Empty;
		Bonus3Label.text = stat.StatList.INT > 0 ? "+" + stat.StatList.INT : string.Empty;
		Bonus4Label.text = stat.StatList.SPEED > 0 ? "+" + stat.StatList.SPEED : string.Empty;
	}

	public void RefreshButtons(int pressed)
	{
		if (Interface.Instance.selectedTraining != 0)
		{
			TrainingStats stat = BalanceController.Instance.GetTrainingStats(Interface.Instance.selectedTraining);


			TPCostLabel.text = stat.TrainingPoints.ToString();
			GoldLabel.text = stat.GoldPrice.ToString();
			CrystalsCost.text = stat.CrystalPrice.ToString();

			string name = TextController.Instance.getText(stat.Name);

			TrainingLabel.text = name;

			CostPanel.SetActive(true);

			// While free trainings remain, the paid price panel stays hidden. Otherwise the Train1
			// tutorial is ended and prices are shown.
			if (BalanceController.FreeTrainCount > 0)
			{
				PaidPanel.SetActive(false);
			}
			else
			{
				AdditionalTutor.Instance.sendEndTutor(AdditionalTutor.TutorialType.Train1);
				PaidPanel.SetActive(true);
			}

			int packID = (int)stat.TrainingID;

			Hero hero = Interface.Instance.SelectedHero;
			if (hero != null)
			{

				// The description variant depends on hero type: Balanced gives 1, OffMind gives 2
				// and any other type gives 3. For example, pack 5 on an OffMind_1 hero reads key
				// Training5.Description2.
				int descr_index = 1;

				if(hero.BasicType == Enums.BasicType.Balanced_1 || hero.BasicType == Enums.BasicType.Balanced_2)
				{
					descr_index = 1;
				}
				else if (hero.BasicType == Enums.BasicType.OffMind_1 || hero.BasicType == Enums.BasicType.OffMind_2)
				{
					descr_index = 2;
				}
				else
				{
					descr_index = 3;
				}

				string descKey = "Training" + packID + ".Description" + descr_index;

				string trainingName = TextController.Instance.getText("Label_Training");
				string desc = TextController.Instance.getText(descKey);

				DescLabel.text = trainingName + " " + desc;

				bool avalible = TrainingController.Instance.IsTrainingUnlocked((int)stat.TrainingID);
				// A locked training greys the apply button with DisabledMaterial.
				if (avalible)
				{
					TrainingButton.GetComponent<Image>().material = null;
				}
				else
				{
					TrainingButton.GetComponent<Image>().material = Interface.Instance.DisabledMaterial;
				}
			}
		}
		else
		{
			TPCostLabel.text = string.Empty;
			TrainingLabel.text = string.Empty;
			GoldLabel.text = string.Empty;
			DescLabel.text = string.Empty;

			CostPanel.SetActive(false);
		}

		// Locked buttons get the disabled sprite. Unlocked buttons other than the pressed hash get
		// the normal sprite, so the pressed one keeps its selected sprite.
		foreach (TrainingButton button in ButtonList)
		{
			if (button.TrainingID >= MinID && button.TrainingID <= MaxID)
			{
				bool avalible = TrainingController.Instance.IsTrainingUnlocked(button.TrainingID);
				if (!avalible)
				{
					button.SetAvaliable(false);
					button.SetDisabled();
				}
				else
				{
					button.SetAvaliable(true);

					if (button.GetHashCode() != pressed)
					{
						button.Deselect();
					}
				}
			}
		}

		pressedButton = pressed;

		if (Interface.Instance.selectedTraining != 0)
		{
			LoadBonusLabels();
		}
		else
		{
			ResetBonusLabels();
		}
	}

	public void ApplyTraining()
	{
		Interface.Instance.ApplyTraining();
		// At tutorial step 18, applying a training closes every window and finishes the step.
		if(TutorialController.InProgress && TutorialController.Step == 18)
		{
			Interface.Instance.CloseAllWindows();
			Interface.Instance.SetStatusMode(0);
			TutorialController.Instance.FinishStep(18);
		}
	}

	public void NextHero()
	{
		// Player supplies the neighbouring hero; null leaves the selection unchanged.
		Hero hero = Player.Instance.getNextHero(Interface.Instance.SelectedHero);
		if (hero != null)
		{
			setHero(hero);
		}
	}

	public void PrevHero()
	{
		Hero hero = Player.Instance.getPrevHero(Interface.Instance.SelectedHero);
		if (hero != null)
		{
			setHero(hero);
		}
	}

	public void setHero(Hero h)
	{
		Interface.Instance.SelectedHero = h;
		// Switching hero clears the training selection and the button highlights.
		UpdateProfile(0);
		RefreshButtons(0);

	}

	/// <summary>
	/// The button's hash tells CleanButtons which of the four tab buttons to skip; the rest revert
	/// to normalSprite, then this one gets selectedSprite.
	/// </summary>
	private void SelecteButton(Button but)
	{
		CleanButtons(but.GetHashCode());
		but.image.sprite = but.GetComponent<ButtonState>().selectedSprite;
	}

	public void CleanButtons(int code)
	{
		if(HardButton.GetHashCode() != code)
		{
			HardButton.image.sprite = HardButton.GetComponent<ButtonState>().normalSprite;
		}
		if (MediumButton.GetHashCode() != code)
		{
			MediumButton.image.sprite = MediumButton.GetComponent<ButtonState>().normalSprite;
		}
		if (EasyButton.GetHashCode() != code)
		{
			EasyButton.image.sprite = EasyButton.GetComponent<ButtonState>().normalSprite;
		}
		if (UltraButton.GetHashCode() != code)
		{
			UltraButton.image.sprite = UltraButton.GetComponent<ButtonState>().normalSprite;
		}

	}

	public void SetEasy()
	{
		// SetTab must run before RefreshButtons so the button pass uses the new ID range.
		SetTab(1);
		RefreshButtons(0);

		EasyTrainings.SetActive(true);
		MediumTrainings.SetActive(false);
		HardTrainings.SetActive(false);
		UltraTrainings.SetActive(false);

		SelecteButton(EasyButton);
	}

	public void SetMedium()
	{
		SetTab(2);
		RefreshButtons(0);

		EasyTrainings.SetActive(false);
		MediumTrainings.SetActive(true);
		HardTrainings.SetActive(false);
		UltraTrainings.SetActive(false);

		SelecteButton(MediumButton);
	}

	public void SetHard()
	{
		SetTab(3);
		RefreshButtons(0);

		EasyTrainings.SetActive(false);
		MediumTrainings.SetActive(false);
		HardTrainings.SetActive(true);
		UltraTrainings.SetActive(false);

		SelecteButton(HardButton);
	}

	public void SetUltra()
	{
		SetTab(4);
		RefreshButtons(0);

		EasyTrainings.SetActive(false);
		MediumTrainings.SetActive(false);
		HardTrainings.SetActive(false);
		UltraTrainings.SetActive(true);

		SelecteButton(UltraButton);
	}

}
