/*
 * Drives the clan war map window by reading war state from ClanWarController, clan data from
 * ClanController and server time from OnlineBuffer, then redrawing labels, buttons and bars from
 * them. UpdateWindow picks one of several war states: no war, waiting for an opponent, phase 1,
 * battles running or finished. It sets Stage and showTimer, which StartWar and FixedUpdate read
 * later. After the war part it always recomputes daily tax collection, income figures and region
 * progress. FixedUpdate refreshes the countdown about every second and requests new war data about
 * every fifteen seconds, and the replies return through OnDataUpdate into UpdateWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanWarMap : MonoBehaviour {
	public Text Clan1Name;
	public Text Clan2Name;
	public Text CountLabel;
	public Text IncomeGoldLabel;
	public Text IncomeCrystalLabel;
	public Text IncomeGoldDay;
	public Text IncomeCrystalDay;
	public Text WarForGoldLabel;
	public Text WarForCrystalLabel;
	public Text ClanWarStatus;
	public Text DescriptionLabel;
	public Text DescriptionLabel2;
	public ColorBar TaxBar;
	public ColorBar DayBar;
	public GameObject StartWarButton;
	public Text StartWarLabel;
	public GameObject NextBattleButton;
	public GameObject ClanWarScores;
	public Image CollectButton;

	/// <summary>
	/// Set by UpdateWindow from the daily collection check; Collect sends the tax request only
	/// while it is true.
	/// </summary>
	private bool CanCollect;
	private string TimerString;
	/// <summary>
	/// Time.time of the last countdown refresh and of the last war data request; FixedUpdate
	/// compares them against one and fifteen seconds.
	/// </summary>
	private float LastUpdateTime;
	private float LastWarUpdate;
	/// <summary>
	/// Chosen by UpdateWindow for each war state; FixedUpdate shows DescriptionLabel2 and refreshes
	/// the countdown only while it is true.
	/// </summary>
	private bool showTimer = true;

	private void Start () {
		// Subscribed once in Start and removed only when the window is destroyed, so every server
		// data update redraws this window even while it is hidden.
		ClanWarController.OnDataUpdate += UpdateWindow;
	}

	private void OnDestroy () {
		ClanWarController.OnDataUpdate -= UpdateWindow;
	}

	public void Close () {
		Interface.Instance.CloseClanWarMap ();
	}

	public void Back () {
		Interface.Instance.CloseClanWarMap ();
		Interface.Instance.OpenClanWarList ();
	}

	public void Collect () {
		if (CanCollect) {
			ServerController.Instance.CollectClanTax ();
		}
	}

	/// <summary>
	/// Requests the member list of whichever war clan is not the player's own: if the player's clan
	/// is Clan2 it asks for Clan1, otherwise for Clan2. The handler is hooked before the request
	/// goes out so the reply opens the clan window.
	/// </summary>
	public void OpenEnemyClan () {
		OnlineBuffer.OnClanMembersUpdate += ClanUpdate;
		int searchClanID;
		if (ClanController.Instance.ClanID == ClanWarController.Instance.Clan2.ClanID) {
			searchClanID = ClanWarController.Instance.Clan1.ClanID;
		} else {
			searchClanID = ClanWarController.Instance.Clan2.ClanID;
		}
		ServerController.Instance.GetClanMembers (searchClanID);
	}

	/// <summary>
	/// Unhooks itself first so it handles one member update per OpenEnemyClan call, then opens the
	/// clan window in preview mode over a cleared screen.
	/// </summary>
	private void ClanUpdate () {
		OnlineBuffer.OnClanMembersUpdate -= ClanUpdate;
		ClanController.Instance.SetVievMode (ClanViewType.Preview);
		Interface.Instance.CloseAllWindows ();
		Interface.Instance.OpenClanWindow ();
	}

	/// <summary>
	/// 0 means a war can be started, 1 means waiting for an opponent and 2 means the war is in
	/// phase 1; StartWar only checks for 1.
	/// </summary>
	private int Stage;

	/// <summary>
	/// Unless the window is waiting for an opponent, only a leader or coleader sends a war search,
	/// and other ranks get a message window with the stage 0 text. While waiting, a click only puts
	/// the stage 1 message into the description.
	/// </summary>
	public void StartWar () {
		if (Stage != 1) {
			int currentRank = ClanController.CurrentRank;
			if (currentRank == ClanRank.Coleader || currentRank == ClanRank.Leader) {
				ServerController.Instance.SearchClanWar ();
			} else {
				string mess = TextController.Instance.getText ("War_Stage." + 0 + ".message");
				Interface.Instance.ShowMessageWindow (1, mess);
			}
		} else {
			string mess = TextController.Instance.getText ("War_Stage." + 1 + ".message");
			DescriptionLabel.text = mess;
		}
	}

	/// <summary>
	/// Requests fresh war data but redraws at once from what is already cached, so the window is
	/// filled before the reply arrives; resetting LastWarUpdate counts the fifteen-second poll from
	/// opening.
	/// </summary>
	void OnEnable () {
		ServerController.Instance.UpdateClanWar ();
		LastWarUpdate = Time.time;
		UpdateWindow ();
	}

	public void FixedUpdate () {
		if (Time.time - LastUpdateTime > 1) {
			LastUpdateTime = Time.time;
			if (showTimer) {
				DescriptionLabel2.gameObject.SetActive (true);
				UpdateTimer ();
			} else {
				DescriptionLabel2.gameObject.SetActive (false);
			}
		}

		if (Time.time - LastWarUpdate > 15) {
			LastWarUpdate = Time.time;
			ServerController.Instance.UpdateClanWar ();
		}
	}

	/// <summary>
	/// Time until the next server day starts; UpdateTimer writes it and the finished-war branch of
	/// UpdateWindow reads it.
	/// </summary>
	System.TimeSpan TimeLeft = new System.TimeSpan (0);

	/// <summary>
	/// Counts down to the next whole day of server time by raising the day count by one and
	/// subtracting the current span. For example, 3 days 20:15:00 gives a boundary of 4 days and
	/// shows 03:45:00 after the Label_TimeLeft text. It returns the same string it shows.
	/// </summary>
	public string UpdateTimer () {
		System.TimeSpan currentTimeSpan = Interface.GetTimeSpan (OnlineBuffer.ServerTime);
		System.TimeSpan nextDayTimeSpan = new System.TimeSpan (currentTimeSpan.Days + 1, 0, 0, 0);
		TimeLeft = nextDayTimeSpan.Subtract (currentTimeSpan);
		if (TimeLeft.TotalSeconds > 0) {
			TimerString = TimeLeft.Duration ().ToString ();
			string mess = TextController.Instance.getText ("Label_TimeLeft");
			mess = mess + "  " + TimerString;
			DescriptionLabel2.text = mess;
		} else {
			TimerString = "00:00:00";
			string mess = TextController.Instance.getText ("Label_TimeLeft");
			mess = mess + "  " + TimerString;
			DescriptionLabel2.text = mess;
		}
		return TimerString;
	}

	public void UpdateWindow () {
		if (ClanWarController.Instance.IsHasClanWarNow ()) {
			// A war record with either clan ID at zero means no opponent has been matched yet.
			if (ClanWarController.Instance.ClanID2 == 0 || ClanWarController.Instance.ClanID1 == 0) {
				//Waiting Clan;
				Stage = 1;
				NextBattleButton.SetActive (false);
				ClanWarScores.SetActive (false);
				string mess = TextController.Instance.getText ("Label_WaitClan");
				ClanWarStatus.text = mess;
				ClanWarStatus.gameObject.SetActive (true);
				StartWarLabel.text = TextController.Instance.getText ("Label_Waiting");
				//Disable Start Button;
				StartWarButton.GetComponent<Image> ().material = Interface.Instance.DisabledMaterial;
				string m = TextController.Instance.getText ("War_Stage." + 1);
				DescriptionLabel.text = m;
			} else {
				ClanWarStatus.gameObject.SetActive (false);
				StartWarButton.SetActive (false);
				if (ClanWarController.Instance.Clan1 != null) {
					Clan1Name.text = ClanWarController.Instance.Clan1.Name;
				}
				if (ClanWarController.Instance.Clan2 != null) {
					Clan2Name.text = ClanWarController.Instance.Clan2.Name;
				}
				// Turning the name object off and on again makes Unity run its components'
				// OnDisable and OnEnable callbacks.
				Clan1Name.gameObject.SetActive (false);
				Clan1Name.gameObject.SetActive (true);
				CountLabel.text = string.Empty + ClanWarController.Instance.Clan1Score + ":" + ClanWarController.Instance.Clan2Score;
				ClanWarScores.SetActive (true);

				// Phase 1 shows the next battle button greyed out and not clickable.
				if (ClanWarController.Instance.Phase == 1) {
					Stage = 2;
					NextBattleButton.GetComponent<Image> ().material = Interface.Instance.DisabledMaterial;
					NextBattleButton.GetComponent<Button> ().interactable = false;
					NextBattleButton.SetActive (true);
					UpdateTimer ();
					showTimer = true;
					string m = TextController.Instance.getText ("War_Stage.2");
					DescriptionLabel.text = m;
				} else if (!ClanWarController.Instance.isWarFinished ()) {
					NextBattleButton.SetActive (true);
					NextBattleButton.GetComponent<Button> ().interactable = true;
					NextBattleButton.GetComponent<Image> ().material = null;
					showTimer = true;
					UpdateTimer ();
					string m = TextController.Instance.getText ("War_Stage.3");
					DescriptionLabel.text = m;
				} else {
					// UpdateTimer runs first so TimeLeft reflects the current server day. A new
					// war can be started once that day has run out or the phase is 3; until then
					// only the countdown remains.
					UpdateTimer ();
					if (TimeLeft.TotalSeconds <= 0 || ClanWarController.Instance.Phase == 3) {
						Stage = 0;
						showTimer = false;
						StartWarButton.SetActive (true);
						StartWarButton.GetComponent<Button> ().interactable = true;
						StartWarButton.GetComponent<Image> ().material = null;
						string m = TextController.Instance.getText ("War_Stage.0");
						DescriptionLabel.text = m;
					} else {
						showTimer = true;
						NextBattleButton.SetActive (false);
					}
				}

			}
		} else {
			// With no war the start button is shown and its look follows rank, but lower ranks can
			// still click it and StartWar answers with a message.
			Stage = 0;
			NextBattleButton.SetActive (false);
			StartWarButton.SetActive (true);
			string m = TextController.Instance.getText ("War_Stage.0");
			DescriptionLabel.text = m;
			string _message = TextController.Instance.getText ("Label_ClanWarStart");
			StartWarLabel.text = _message;
			//Enable Start Button;

			int currentRank = ClanController.CurrentRank;
			if (currentRank == ClanRank.Coleader || currentRank == ClanRank.Leader) {
				StartWarButton.GetComponent<Image> ().material = null;
			} else {
				StartWarButton.GetComponent<Image> ().material = Interface.Instance.DisabledMaterial;
			}
			string message = TextController.Instance.getText ("Label_WaitClanWar");
			ClanWarStatus.text = message;
			ClanWarScores.SetActive (false);
			ClanWarStatus.gameObject.SetActive (true);
			showTimer = false;
		}

		BalanceController.Instance.UpdateClanIncome ();

		// Collection is due when the server day number is past the day of the last collection, or
		// when the recorded collection time is 0.
		int lastCollectTime = Player.Instance.GetLastClanTaxTime ();
		System.TimeSpan lct = Interface.GetTimeSpan (lastCollectTime);

		int serverTime = OnlineBuffer.ServerTime;
		System.TimeSpan cdt = Interface.GetTimeSpan (serverTime);
		bool collectDue = false;
		int spentDays = cdt.Days - lct.Days;
		if (spentDays > 0 || lastCollectTime == 0) {
			collectDue = true;
		}
		// At most one day of income is offered however many days passed: last collection on day
		// 100 and now day 103 gives 3, clamped to 1.
		if (spentDays > 1) {
			spentDays = 1;
		}
		CanCollect = collectDue;
		if (collectDue) {
			CollectButton.material = null;
			CollectButton.GetComponent<Button> ().interactable = true;
		} else {
			CollectButton.material = Interface.Instance.DisabledMaterial;
			CollectButton.GetComponent<Button> ().interactable = false;
		}

		if (collectDue) {
			TaxBar.SetProgress (1f);
		} else {
			// While not due, the bar shows how much of the current server day has gone, e.g. 18:00
			// gives 1080 / 1440 = 0.75.
			float f = cdt.Hours * 60 + cdt.Minutes;
			float perc = f / 1440.0f;
			TaxBar.SetProgress (perc);
		}

		// Income is shown only for a player in a clan, and the tax bonus fraction depends on rank
		// and clan level.
		if (ClanController.Instance.ClanID > 0) {
			int Level = ClanController.Instance.CurrentClan.Level;
			ClanLevelInfo levInfo = Storage.Instance.GetClanLevel (Level);
			float taxPercent = 0;
			if (ClanController.CurrentRank == ClanRank.Leader) {
				taxPercent = levInfo.tax_bonus_leader;
			} else if (ClanController.CurrentRank == ClanRank.Coleader) {
				taxPercent = levInfo.tax_bonus_coleader;
			} else {
				taxPercent = levInfo.tax_bonus_member;
			}
			int dayGold = ClanController.Instance.IncomeHourGold;
			int dayCrystals = ClanController.Instance.IncomeHourCrystal;
			// Only gold gets the rank bonus: 1000 with a bonus of 0.25 becomes 1250, while
			// crystals stay as read.
			dayGold = (int)(dayGold * (1.0f + (taxPercent)));
			string mess = TextController.Instance.getText ("Label_Day");
			IncomeGoldDay.text = string.Empty + dayGold + "/" + mess;
			IncomeCrystalDay.text = string.Empty + dayCrystals + "/" + mess;
			// If collection is due but the day difference is zero, one day's income is still
			// shown; with zero days and nothing due the amounts show 0.
			if (spentDays == 0 && collectDue) {
				spentDays = 1;
			}
			float goldh = dayGold * spentDays;
			float crystalh = dayCrystals * spentDays;
			IncomeGoldLabel.text = string.Empty + (int)goldh;
			IncomeCrystalLabel.text = string.Empty + (int)crystalh;
			// The reward preview is for the next region, so a clan holding 2 regions sees region
			// 3's bonus for its level; the labels stay unchanged if that region is not defined.
			int warLevel = ClanController.Instance.RegionsCount;
			int regionNum = warLevel + 1;
			ClanWarRegion regionInfo = BalanceController.Instance.GetClanWarRegion (regionNum);
			if (regionInfo != null) {
				RegionBonus LvlInfo = regionInfo.GetBonus (ClanController.Instance.Level);
				WarForGoldLabel.text = string.Empty + LvlInfo.GoldMin;
				WarForCrystalLabel.text = string.Empty + LvlInfo.CrystalMin;
			}
		}
		UpdateZonesInfo ();
	}

	/// <summary>
	/// Fills DayBar with the time since region 1 was captured divided by 518400 and capped at 1, so
	/// 259200 seconds gives 0.5. An unset capture time counts as now and gives 0, and the bar stays
	/// at 0 unless the clan holds more than one region.
	/// </summary>
	public void UpdateZonesInfo () {
		ClanWarRegion FirstZone = BalanceController.Instance.GetClanWarRegion (1);
		if (FirstZone != null) {
			int capTime = FirstZone.CaptureTime;
			if (capTime <= 0) {
				capTime = OnlineBuffer.ServerTime;
			}
			int ServerTimeNow = OnlineBuffer.ServerTime;
			int PastTime = ServerTimeNow - capTime;
			float perc = PastTime / 518400f;
			if (perc > 1) {
				perc = 1;
			}
			if (ClanController.Instance.RegionsCount <= 1) {
				perc = 0;
			}
			DayBar.SetProgress (perc);
		}

	}

	/// <summary>
	/// Does the same as Back and returns to the clan war list.
	/// </summary>
	public void NextBattle () {
		Interface.Instance.CloseClanWarMap ();
		Interface.Instance.OpenClanWarList ();
	}
}
