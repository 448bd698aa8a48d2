using UnityEngine;

/// <summary>
/// The game's start: logs in on Start. Holds the battle state and the taxes the captured cities
/// have gathered since the last collection.
/// </summary>
public class MainController : MonoBehaviour {
	public static MainController Instance;

	public static GameEvent CurrentEvent;
	public static BattleType CurrentBattle;
	public static bool InBattle;
	public static int CurrentLanguage = 1;
	/// <summary>
	/// Scroll speed above which a press on a list is ignored.
	/// </summary>
	public static float ScrollSencity = 50f;
	public static int LastTaxesCollect;
	public static Reward BattleReward;

	public static System.Action OnProfileChanged;
	public static System.Action OnTaxesChanged;

	public static float CurrentTaxesAmount;
	public static float TaxesPerHour;
	public static float SecondsToNextPeriod;
	public static float TaxesProgress;
	public static int TaxPeriodIndex;
	public static bool CanCollectTaxes;

	void Awake() {
		Instance = this;
	}

	void Start() {
		ServerController.Instance.LoginGameService();
		// Taxes are kept current for the windows that show them: as time passes and as cities change.
		InvokeRepeating("UpdateTaxes", 0f, 1f);
		ServerController.OnMapUpdated += UpdateTaxes;
	}

	void OnDestroy() {
		ServerController.OnMapUpdated -= UpdateTaxes;
	}

	public static void SetBattleReward(Reward reward) {
		BattleReward = reward;
	}

	/// <summary>
	/// Income accumulates per whole period (an hour) since the last collection, at most the
	/// balance's maximum of periods; collecting is allowed once the cooldown has passed.
	/// </summary>
	public void UpdateTaxes() {
		BalanceController balance = BalanceController.Instance;
		int elapsed = OnlineBuffer.ServerTime - OnlineBuffer.Instance.LastTaxTime;
		int income = 0;
		foreach (City city in WorldController.Instance.Cities) {
			if (city.Status == BuildingStatus.Captured) {
				income += city.GoldIncome;
				foreach (CityBuilding building in city.Buildings) {
					BuildingInfo info = balance.GetBuildingInfo(building.TypeID);
					if (info != null) income += info.GoldReward;
				}
			}
		}
		int periods = Mathf.Clamp(elapsed / balance.TaxPeriod, 0, balance.TaxMaxPeriods);
		TaxesPerHour = income;
		CurrentTaxesAmount = income * periods;
		TaxPeriodIndex = Mathf.Clamp(periods, 0, balance.TaxMaxPeriods - 1);
		int intoPeriod = elapsed % balance.TaxPeriod;
		SecondsToNextPeriod = balance.TaxPeriod - intoPeriod;
		TaxesProgress = (float)intoPeriod / balance.TaxPeriod;
		CanCollectTaxes = elapsed >= BalanceController.TaxesCooldown;
		if (OnTaxesChanged != null) OnTaxesChanged();
	}

	public bool IsCanCollect() {
		return CanCollectTaxes;
	}

	public void ResetTaxes() {
		CurrentTaxesAmount = 0;
	}
}
