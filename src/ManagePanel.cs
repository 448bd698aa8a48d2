/*
 * Drives a pop-up action panel shown over a hero card. ShowButtons records the card, moves the
 * panel to the card's x position, picks the active buttons from team membership, tutorial state
 * and a ButtonState, and then fades the panel in. Each action handler forwards to the current
 * HeroCard and then calls HideButtons, which fades the container out and deactivates it once the
 * fade ends. Several handlers also advance or cancel AdditionalTutor and TutorialController steps,
 * and the canvas can be moved between two sorting layers.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagePanel : MonoBehaviour
{
	public enum ButtonState { NotInTeam,NormalLevel, ClassLevel, RarityLevel,MaxLevel }
	public static ManagePanel Instance;
	public GameObject Container;
	public GameObject TrainingButton;
	public GameObject LevelButton;
	public GameObject ClassButton;
	public GameObject ToTeamButton;
	public GameObject FromTeamButton;
	public GameObject InventoryButton;
	public GameObject LevelMax;
	public GameObject RarityUp;
	private bool showButtons = false;
	[HideInInspector]
	public HeroCard CurrentCard;
	int state;
	public Canvas PanelCanvas;
	public bool ButtonsOpened
	{ get { return showButtons; } }

	void Awake()
	{
		// The first instance to wake becomes the shared Instance; later ones leave it unchanged.
		if (Instance == null)
			Instance = this;
	}  

	public void FromTeam()
	{
		CurrentCard.FromTeam();
		HideButtons(true);
	}
	public void ToTeam()
	{
		CurrentCard.ToTeam();
		HideButtons(true);
	}

	public void LvlUp()
	{
		CurrentCard.OpenHeroWindow();
		HideButtons(true);
		if (TutorialController.InProgress) {
			// Only step 25 of the main tutorial is completed here; other steps are left untouched.
			if (TutorialController.Step == 25) {
				TutorialController.Instance.FinishStep (25);
			}
		}
	}
	public void UpRarity()
	{
		CurrentCard.OpenHeroWindow();
		HideButtons(true);
	}
	public void ClassUp()
	{
		CurrentCard.OpenClassWindow();
		HideButtons(true);
	}
	public void MaxLevel()
	{
	}
	public void ToTraining()
	{
		AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.Train1,2);
		CurrentCard.OpenTraining();
		HideButtons(true);
	}
	public void ToInventory()
	{
		CurrentCard.OpenInventoryWindow();
			// The first hero is set in the item profile only once InventoryItems reports Init.
			if(InventoryItems.Instance.Init)
				ProfileItems.Instance.SetFirstHero(CurrentCard.CurrentHero.ID);
		HideButtons(true);
	}

	public void HideButtons(bool smooth)
	{
		// Hiding the panel cancels step 2 of these three additional tutorials.
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.Train1, 2);
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.LevelUp2, 2);
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.AddCloth, 2);
		showButtons = false;
		if (smooth)
			SmoothDisable ();
		else
			Disable ();
		// Shifting left and then right by one unit leaves the container's final position
		// unchanged.
		Container.transform.position -= new Vector3 (1, 0, 0);
		Container.transform.position += new Vector3 (1, 0, 0);
	}

	public void ToFrontLayer() {
		PanelCanvas.sortingLayerName = "UITop";
		PanelCanvas.sortingOrder = 4;
	}

	public void ToDefaultLayer() {
		PanelCanvas.sortingLayerName = "UIFRONT";
		PanelCanvas.sortingOrder = 1;
	}

	public void ShowButtons(ButtonState state,HeroCard card,bool inTeam)
	{
		// Cancels a Disable still pending from a recent SmoothDisable, so it cannot deactivate the
		// panel that is being reopened.
		CancelInvoke("Disable");
		showButtons = true;
		HeroPanel.Instance.HideAddTeamHint ();
		if (card != null)
		{
			CurrentCard = card;
			// Only x follows the card; y and z keep the panel's own values.
			transform.position = new Vector3(card.transform.position.x, transform.position.y, transform.position.z);
		}
		if (!inTeam) {

			// While the main tutorial runs, a card outside the team offers only the to-team
			// button.
			if (!TutorialController.InProgress) {

				ToTeamButton.SetActive (true);
				FromTeamButton.SetActive (false);
				TrainingButton.SetActive (true);
				InventoryButton.SetActive (true);
			}
			else
			{
				ToTeamButton.SetActive (true);
				FromTeamButton.SetActive (false);
				TrainingButton.SetActive (false);
				InventoryButton.SetActive (false);
			}
		}
		else {
			ToTeamButton.SetActive (false);
			FromTeamButton.SetActive (true);
			TrainingButton.SetActive (true);
			InventoryButton.SetActive (true);
		}

		// NotInTeam has no case, so these four buttons keep whatever state the previous call left
		// them in.
		switch (state)
		{
            case ButtonState.NormalLevel:
                // The level button is hidden only for a card outside the team while the main
                // tutorial runs.
                if ((!TutorialController.InProgress)||inTeam)
                {
				 
                        LevelButton.SetActive(true);
                  
                    ClassButton.SetActive(false);
                    LevelMax.SetActive(false);
                    RarityUp.SetActive(false);
                }
                else
                { 
                       
                        LevelButton.SetActive(false);
                   
                    ClassButton.SetActive(false);
                    LevelMax.SetActive(false);
                    RarityUp.SetActive(false);
                }
                break;

		case ButtonState.ClassLevel:
		ClassButton.SetActive(true);
			LevelButton.SetActive(false);
			LevelMax.SetActive(false);
			RarityUp.SetActive(false);
			break;

            case ButtonState.MaxLevel:
                LevelMax.SetActive(true);
				ClassButton.SetActive(false);
				LevelButton.SetActive(false);
				RarityUp.SetActive(false);
                break;

            case ButtonState.RarityLevel:
                RarityUp.SetActive(true);
                LevelMax.SetActive(false);
                ClassButton.SetActive(false);
                LevelButton.SetActive(false);
                break;
        }
      
		AdditionalTutor.Instance.actionTutorial (AdditionalTutor.TutorialType.Train1,1);
		AdditionalTutor.Instance.actionTutorial (AdditionalTutor.TutorialType.OpenInfoTnventory,1);
		AdditionalTutor.Instance.actionTutorial (AdditionalTutor.TutorialType.LevelUp1,1);
		AdditionalTutor.Instance.actionTutorial (AdditionalTutor.TutorialType.LevelUp2,1);
		AdditionalTutor.Instance.actionTutorial (AdditionalTutor.TutorialType.AddCloth,1);

		SmoothEnable();       
	}

	void SmoothEnable()
	{
		// Alpha is set to 1 first, so the from-tween below fades from 0 up to this value.
		Container.GetComponent<CanvasGroup>().alpha = 1;

		GoTweenChain tweenChain = new GoTweenChain();
		GoTweenConfig bigConfig = new GoTweenConfig().scale(1.1f);
		GoTweenConfig smallConfig = new GoTweenConfig().scale(1f);									
		// Two 0.15 s steps scale up to 1.1 and then back to 1, a 0.3 s pulse that matches the fade
		// length.
		tweenChain.append(Go.to(Container.transform, 0.15f, bigConfig));
		tweenChain.append(Go.to(Container.transform, 0.15f, smallConfig));
		tweenChain.play();

		GoTweenConfig C = new GoTweenConfig().floatProp("alpha", 0.0f).setEaseType(GoEaseType.Linear);
		Go.from(Container.GetComponent<CanvasGroup>(), 0.3f, C);
		Container.SetActive(true);
	}

	void SmoothDisable()
	{
		GoTweenConfig C = new GoTweenConfig().floatProp("alpha", 0.0f).setEaseType(GoEaseType.Linear);
		Go.to(Container.GetComponent<CanvasGroup>(), 0.1f, C);

		// Deactivation waits the same 0.1 s as the fade so the fade can finish; ShowButtons
		// cancels this pending call.
		Invoke("Disable",0.1f);
	}
	void Disable()
	{
		Container.SetActive(false);
	}

}
