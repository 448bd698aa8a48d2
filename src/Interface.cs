/*
 * Acts as the hub that windows reach through Instance, which Awake sets. It switches screen
 * objects on and off, fills and shows message windows picked by code from a fixed array, and keeps
 * SelectedHero and selectedTraining for the hero, class, training and inventory windows. Several
 * windows read their data in OnEnable, so the openers set shared state first and toggle a screen
 * off and on to make it refresh. ToBattle and ApplyTraining hand off to BattleController and
 * ServerController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the scene's windows, shows message windows by code and holds the hero and
/// training the windows work on.
/// </summary>
public class Interface : MonoBehaviour {
	public static Interface Instance;

	public Hero SelectedHero;
	public int selectedTraining;
	public Material DisabledMaterial;

	public GameObject TaxesScreen;
	public GameObject TradeScreen;
	public GameObject BattleEventScreen;
	public GameObject CityScreen;
	public GameObject BuildingsScreen;
	public GameObject TeamScreen;
	public GameObject ClassScreen;
	public GameObject HeroScreen;
	public GameObject TrainingScreen;
	public GameObject InventoryScreen;
	public GameObject ClanWarMapScreen;
	public GameObject ClanWarListScreen;
	public GameObject ClanScreen;
	public GameObject ProfileScreen;
	public GameObject VKProfileScreen;
	public GameObject VKJoinScreen;
	public GameObject TrainingShopScreen;
	public GameObject ChatBanScreen;
	public GameObject ChatPanel;
	public List<GameObject> StatusPanels = new List<GameObject>();

	/// <summary>
	/// Message windows by code: 1 plain text, 3 purchase, 4 use, 8 building, 9 the capital question.
	/// </summary>
	public ConfirmationWindow[] MessageWindows = new ConfirmationWindow[10];

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Wide means wider than 16:10 (ratio 1.6).
	/// </summary>
	public static bool IsWideScreen(out float ratio) {
		// The cast avoids integer division. 1920x1080 gives 1.78 and is wide, while 1280x800 gives
		// exactly 1.6 and is not.
		ratio = (float)Screen.width / Screen.height;
		return ratio > 1.6f;
	}

	public static TimeSpan GetTimeSpan(int seconds) {
		// Turns whole seconds into a TimeSpan; for example, 3661 gives 1:01:01.
		return TimeSpan.FromSeconds(seconds);
	}

	public ConfirmationWindow GetMessageWindow(int code) {
		// Codes are indexes into the ten slots, 0 to 9. Any other code throws, and a slot left
		// empty gives null.
		return MessageWindows[code];
	}

	public void ShowMessageWindow(int code, string text) {
		ConfirmationWindow window = GetMessageWindow(code);
		// The text is set before the window turns on.
		window.SetData(text);
		ShowMessageWindow(window);
	}

	public void ShowMessageWindow(ConfirmationWindow window) {
		window.gameObject.SetActive(true);
	}

	public void CloseMessageWindow(int code) {
		GetMessageWindow(code).gameObject.SetActive(false);
	}

	/// <summary>
	/// Tells how much of a resource is missing, in message window 1.
	/// </summary>
	public void ShowNeedResource(int amount, ResourceType type) {
		string text = TextController.Instance.getText(type == ResourceType.Gold ? "msg.need_gold" : "msg.need_crystals");
		// The message's <x> mark takes the amount, so a shortfall of 50 gold shows 50 in the gold
		// message.
		ShowMessageWindow(1, text.Replace("<x>", amount.ToString()));
	}

	public void CloseAllWindows() {
		// The chat panel and status panels are not in this list and keep their state; screens left
		// unset are skipped.
		foreach (GameObject window in new GameObject[] { TaxesScreen, TradeScreen, BattleEventScreen, CityScreen, BuildingsScreen,
			TeamScreen, ClassScreen, HeroScreen, TrainingScreen, InventoryScreen, ClanWarMapScreen, ClanWarListScreen, ClanScreen,
			ProfileScreen, VKProfileScreen, VKJoinScreen, TrainingShopScreen, ChatBanScreen }) {
			if (window != null) window.SetActive(false);
		}
		// Empty slots among the ten are skipped.
		foreach (ConfirmationWindow window in MessageWindows) {
			if (window != null) window.gameObject.SetActive(false);
		}
	}

	public void OpenTaxesWindow() { TaxesScreen.SetActive(true); }
	public void CloseTaxesWindow() { TaxesScreen.SetActive(false); }
	public void OpenTradeWindow() { TradeScreen.SetActive(true); }
	public void CloseTradeWindow() { TradeScreen.SetActive(false); }
	public void OpenBattleEventWindow() { BattleEventScreen.SetActive(true); }
	public void CloseBattleEventWindow() { BattleEventScreen.SetActive(false); }
	public void OpenCityWindow() { CityScreen.SetActive(true); }
	public void CloseCityWindow() { CityScreen.SetActive(false); }
	public void OpenBuildingsWindow() { BuildingsScreen.SetActive(true); }
	public void CloseBuildingsWindow() { BuildingsScreen.SetActive(false); }
	public void CloseTeamWindow() { TeamScreen.SetActive(false); }
	public void OpenClassWindow() { ClassScreen.SetActive(true); }
	public void CloseClassWindow() { ClassScreen.SetActive(false); }
	public void OpenTrainingWindow() { TrainingScreen.SetActive(true); }
	public void OpenInventoryWindow() { InventoryScreen.SetActive(true); }
	public void CloseClanWarMap() { ClanWarMapScreen.SetActive(false); }
	public void OpenClanWarList() { ClanWarListScreen.SetActive(true); }
	public void CloseVKProfile() { VKProfileScreen.SetActive(false); }
	public void CloseJoinInClanVK() { VKJoinScreen.SetActive(false); }
	public void OpenTrainingShop() { TrainingShopScreen.SetActive(true); }
	public void OpenChatBan() { ChatBanScreen.SetActive(true); }
	public void HideChat() { ChatPanel.SetActive(false); }
	public void ShowChat() { ChatPanel.SetActive(true); }

	/// <summary>
	/// Opened anew when already open, so it shows the clan looked up last.
	/// </summary>
	public void OpenClanWindow() {
		// Turning it off first makes OnEnable run again even when it is already open.
		ClanScreen.SetActive(false);
		ClanScreen.SetActive(true);
	}

	public void OpenHeroWindow(Hero hero) {
		// This is set before the screen turns on, since HeroWindow reads it in OnEnable.
		SelectedHero = hero;
		HeroScreen.SetActive(false);
		HeroScreen.SetActive(true);
	}

	/// <summary>
	/// Hides the map interface and starts the battle with the loaded enemy team.
	/// </summary>
	public void ToBattle() {
		// Windows close and InBattle is set before the map interface hides and the fight starts.
		CloseAllWindows();
		MainController.InBattle = true;
		StaticContent.Instance.ShowInterface(false);
		BattleController.Instance.StartBattle();
	}

	public void TrainHero(int trainingID) {
		// This only remembers the choice; ApplyTraining uses it.
		selectedTraining = trainingID;
	}

	/// <summary>
	/// Trains the selected hero with the selected exercise once the player's level unlocks it.
	/// </summary>
	public void ApplyTraining() {
		// Zero means no exercise is chosen. When any check fails, nothing is sent and the choice
		// stays.
		if (SelectedHero != null && selectedTraining != 0 && TrainingController.Instance.IsTrainingUnlocked(selectedTraining)) {
			ServerController.Instance.TrainHero(SelectedHero.ID, selectedTraining);
		}
	}

	public void SetStatusMode(int mode) {
		for (int i = 0; i < StatusPanels.Count; i++) {
			// Only the panel at index mode shows; a mode outside the list hides all of them.
			StatusPanels[i].SetActive(i == mode);
		}
	}
}
