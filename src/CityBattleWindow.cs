/*
 * Shows the selected city's info and starts its capture or riot battle. Opening the window resets
 * confirmation and runs UpdateWindow, which copies WorldController.CurrentCity into labels, loads
 * its NPC heroes and stores the difficulty value that Attack checks. Attack asks for confirmation
 * before attacking the last island. It then starts a capture when the player can pay, or a riot
 * event for a rioting city.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class CityBattleWindow : MonoBehaviour {
	public static CityBattleWindow Instance;

	public SpriteBar DifficultyBar;

	public Text CityName;
	public TextMeshProUGUI CityDesc;
	public Text GoldLabel;
	public Text ExpLabel;
	public Text RewardGold;
	public Text RewardCrystal;
	public Text AttackPriceLabel;
	public Text WindowTitle;

	/// <summary>
	/// Keeps the city set by the last UpdateWindow if the world has no current city.
	/// </summary>
	City CurrentCity;

	public GameObject SiegeButton;
	public GameObject AttackPrice;

	public ImageSwitcher CitySwitcher;

	float Difficulty;

	bool confirmed = false;

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
	}

	public void OnEnable() {
		// Confirmation is reset on every opening, so the last-island question is asked again.
		confirmed = false;
		UpdateWindow();
		AdditionalTutor.Instance.allCaptureCheck(1, false);
	}

	private void OnDisable() {
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.CityCapture1, 2);
	}

	public void Next() {
	}

	public void Prev() {
	}

	/// <summary>
	/// Button handler for message window 9. Confirming re-enters Attack with confirmed already set,
	/// so the question is not shown again.
	/// </summary>
	public void ConfirmAttack() {
		confirmed = true;
		Interface.Instance.CloseMessageWindow(9);
		Attack();
	}
	public void CancelAttack() {
		confirmed = false;
		Interface.Instance.CloseMessageWindow(9);
	}
	public void Attack() {
		// A difficulty below 1 is treated as bad city data, and only the city ID is reported.
		if (Difficulty >= 1) {
			if ((int)CurrentCity.ID == WorldController.Instance.GetLastIslandID() && !confirmed ) {
				string capitalQuestion = TextController.Instance.getText("msg.capital");
                Interface.Instance.ShowMessageWindow(9, capitalQuestion);
				return;
			}
			confirmed = true;
			if (CurrentCity.Status == BuildingStatus.Avaliable) {
				try {
					if (Player.Instance.Gold >= CurrentCity.OccupationPrice) {
					
						BattleController.Instance.SetCapturedCity((int)CurrentCity.ID);
						ServerController.Instance.StartCityCapture((int)CurrentCity.ID, CurrentCity.GetNPCStatSum());
                        Close();
					} else {

						// The shortfall is passed on: a price of 500 with 320 gold asks for 180
						// more.
						int addPrice = CurrentCity.OccupationPrice - Player.Instance.Gold;

						Interface.Instance.ShowNeedResource(addPrice, ResourceType.Gold);
					}
				} catch (Exception) {
					ServerController.Instance.SendLog(1, "Exception on City " + CurrentCity.ID + " attack start", false);
				}
			} else if(CurrentCity.Status == BuildingStatus.Riot) {
				ServerController.Instance.StartRiotEvent((int)CurrentCity.ID);
				Close();
			}
		} else {
			Interface.Instance.ShowMessageWindow(1, "Error in city data:" + CurrentCity.ID);
		}
	}
	
	public void Close() {
		Interface.Instance.CloseCityWindow();
	}
	public void UpdateWindow() {
		if (WorldController.Instance.CurrentCity != null) {
			CurrentCity = WorldController.Instance.CurrentCity;

			if (CitySwitcher != null) {
				// CityType is 1-based, while the switcher state is 0-based.
				CitySwitcher.SetState(CurrentCity.CityType - 1);
			}

			string cityName = TextController.Instance.getText(CurrentCity.Name);

			CityName.text = cityName.ToUpper();

			string cityDesc = TextController.Instance.getText(CurrentCity.Description);
			// Both placeholders in the description are replaced by the localized city name.
			cityDesc = cityDesc.Replace("<x>", cityName);
			cityDesc = cityDesc.Replace("XXX", cityName);
			TextController.Instance.SetText(CityDesc, cityDesc, TextController.TextParams.ISMUSEO);

			GoldLabel.text = CurrentCity.GoldIncome.ToString();
			ExpLabel.text = CurrentCity.RewardXP.ToString();
			RewardGold.text = CurrentCity.RewardGold.ToString();
			RewardCrystal.text = CurrentCity.RewardCrystals.ToString();
			AttackPriceLabel.text = CurrentCity.OccupationPrice.ToString();

			if (CurrentCity.Status == BuildingStatus.Avaliable || CurrentCity.Status == BuildingStatus.Riot) {
				SiegeButton.SetActive(true);
				AttackPrice.SetActive(true);
			} else {

				SiegeButton.SetActive(false);
				AttackPrice.SetActive(false);
			}


			OnlineBuffer.Instance.LoadNPCHeroes(CurrentCity.NPCList, false);
			
			// Read right after the city's NPC list is loaded into OnlineBuffer. The bar receives
			// the value truncated to an int, so 2.7 shows as 2.
			float diff = OnlineBuffer.Instance.GetDifficultyValue();
            Difficulty = diff;
            DifficultyBar.SetProgress((int)diff);
		}
	}
}
