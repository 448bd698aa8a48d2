/*
 * Runs the trader for an exchange event. In gold mode the player buys crystals at 1000 gold each,
 * and from level 60 crystal mode sells crystals for 300 gold each. The exchange slider counts
 * crystals in both modes, and RefreshValues bounds it by the event's ExchangeLimit and what the
 * player can pay. After each event finish the bounds are recomputed, and the window closes once
 * the exchange event is performed.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TradingWindow : MonoBehaviour {
	public GameObject GoldButton;
	public GameObject CrystalButton;
	public Slider ExchangeSlider;
	public Slider ResultSlider;
	public Text CurrentValue;
	public Text ResultLabel;
	public Text SourceMin;
	public Text SourceMax;
	public Text ResultMin;
	public Text ResultMax;
	public Text MessageLabel;
	public Image ResultImage;
	public Sprite GoldIcon;
	public Sprite CrystalIcon;

	/// <summary>
	/// Slider position in crystals and the amount received (crystals in gold mode, gold in crystal
	/// mode); ExchangeType is 1 for gold mode and 2 for crystal mode.
	/// </summary>
	private int ExchangeValue;
	private int ResultValue;
	private int ExchangeType;

	private GameEvent CurrentEvent;

	void Start () {
		ServerController.OnEventFinish += RefreshValues;
		ServerController.OnEventFinish += CheckFinish;
	}

	void OnDestroy () {
		ServerController.OnEventFinish -= RefreshValues;
		ServerController.OnEventFinish -= CheckFinish;
	}

	private float GoldToCrystalRate = 1000;
	private float CrystalToGoldRate = 300;

	void Update () {

	}

	public void CheckFinish () {
		if (CurrentEvent != null) {
			if (CurrentEvent.GetEventType () == TypeOfEvent.Exchange) {
				if (CurrentEvent.Performed) {
					CloseWindow ();
				}
			}
		}
	}

	void OnEnable () {
		CurrentEvent = MainController.CurrentEvent;
		SelectGold ();
		// Below level 60 the crystal tab is hidden; SelectGold runs first, so the window always
		// opens in gold mode.
		if ((int)Player.Instance.Level < 60) {
			CrystalButton.SetActive (false);
		} else {
			CrystalButton.SetActive (true);
		}
	}

	public void OnSliderChange () {
		ExchangeValue = (int)ExchangeSlider.value;
		int result = 0;
		// In gold mode, 3 on the slider gives 3 crystals and shows a cost of 3000 gold; in crystal
		// mode, 3 crystals give a result of 900 gold.
		if (ExchangeType == 1) {
			result = ExchangeValue;
			int goldForCrystals = (int)(result * GoldToCrystalRate);
			CurrentValue.text = goldForCrystals.ToString ();

		} else {
			result = (int)(ExchangeValue * CrystalToGoldRate);
			CurrentValue.text = ExchangeValue.ToString ();
		}
		ResultLabel.text = result.ToString ();
		ResultSlider.value = result;
		ResultValue = result;
	}

	public void CloseWindow () {
		Interface.Instance.CloseTradeWindow ();
	}

	public void SelectGold () {
		ExchangeType = 1;
		GoldButton.GetComponent<TradeButton> ().SetSelected (true);
		CrystalButton.GetComponent<TradeButton> ().SetSelected (false);
		ResultImage.sprite = CrystalIcon;
		ResultImage.SetNativeSize ();
		RefreshValues ();
	}

	public void SelectCrystals () {
		if ((int)Player.Instance.Level >= 60) {
			ExchangeType = 2;
			GoldButton.GetComponent<TradeButton> ().SetSelected (false);
			CrystalButton.GetComponent<TradeButton> ().SetSelected (true);
			ResultImage.sprite = GoldIcon;
			ResultImage.SetNativeSize ();
			RefreshValues ();
		}
	}

	public void RefreshValues () {
		if (CurrentEvent != null) {
			int maxSourceValue = 1; // 1 To dont break slider
			int minResult = 0;
			int maxResult = 0;
			ExchangeSlider.value = 0;
			ResultSlider.value = 0;
			if (ExchangeType == 1) {
				maxSourceValue = CurrentEvent.ExchangeLimit;
				// Crystals affordable with the player's gold, truncated, so 4500 gold gives 4,
				// then capped by ExchangeLimit; SourceMax shows the matching gold, 4000.
				int pGold = (int)((int)Player.Instance.Gold / GoldToCrystalRate);
				if (pGold < CurrentEvent.ExchangeLimit) {
					maxSourceValue = pGold;
				} else {
					maxSourceValue = CurrentEvent.ExchangeLimit;
				}
				maxResult = maxSourceValue;
				int maxGold = (int)(maxSourceValue * GoldToCrystalRate);
				SourceMax.text = maxGold.ToString ();
				string mess = TextController.Instance.getText ("Trader_BuyCrystal");
				mess = mess.Replace ("<x>", GoldToCrystalRate.ToString ());
				MessageLabel.text = mess;
			} else if (ExchangeType == 2) {
				maxSourceValue = CurrentEvent.ExchangeLimit;
				// Crystal mode caps the slider at the player's crystals or the limit, whichever is
				// smaller, so 5 crystals give a result maximum of 1500 gold.
				int Cryst = (int)Player.Instance.Crystals;
				if (Cryst < maxSourceValue) {
					maxSourceValue = Cryst;
				}
				maxResult = (int)(maxSourceValue * CrystalToGoldRate);
				SourceMax.text = maxSourceValue.ToString ();

				string mess = TextController.Instance.getText ("Trader_BuyGold");
				mess = mess.Replace ("<x>", CrystalToGoldRate.ToString ());
				MessageLabel.text = mess;
			}
			ExchangeSlider.maxValue = maxSourceValue;
			ResultSlider.maxValue = maxResult;
			SourceMin.text = minResult.ToString ();
			ResultMin.text = minResult.ToString ();
			ResultMax.text = maxResult.ToString ();
		}
	}

	/// <summary>
	/// Gold mode sends the gold amount and crystal mode sends the crystal count, with crystal mode
	/// checked again against level 60. With the slider at 0 in gold mode and less than 1000 gold,
	/// the shortfall is shown, so 600 gold asks for 400 more.
	/// </summary>
	public void PressExchange () {
		if (ExchangeValue > 0) {
			if (CurrentEvent != null) {
				if (ExchangeType == 1) {
					int gold = (int)(ExchangeValue * GoldToCrystalRate);
					ServerController.Instance.ExchangeGoldToCrystals (CurrentEvent.DynamicID, gold);
				} else if (ExchangeType == 2) {
					if ((int)Player.Instance.Level >= 60) {
						ServerController.Instance.ExchangeCrystalsToGold (CurrentEvent.DynamicID, ExchangeValue);
					}
				}
			}
		} else {
			if (ExchangeType == 1 && (int)Player.Instance.Gold < GoldToCrystalRate) {
				Interface.Instance.ShowNeedResource ((int)GoldToCrystalRate - (int)Player.Instance.Gold, ResourceType.Gold);
			}
		}
	}
}
