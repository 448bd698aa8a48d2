/*
 * Drives the taxes window. While the window is enabled, UpdateTaxes runs once a second: it asks
 * MainController to recompute accrued taxes and then redraws the gold total, the hourly rate, the
 * cooldown timer, the period bar and the collect button. Server task and map events trigger the
 * same refresh; they are subscribed in Start and removed in OnDestroy. Collect acts only when
 * MainController allows collection and the amount is positive. It then asks the server to collect,
 * resets local taxes, and flies one coin from each start point to the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaxesWindow : MonoBehaviour
{
	public static TaxesWindow Instance;

	public Text GoldTotal;
	public Text GoldPerHour;
	public ColorBar IncomeProgress;
	public Text IncomeText;
	public Text ButtonTimerLabel;
	public GameObject CollectActive;
	public GameObject CollectDisabled;

	public Sprite GreenButton;
	public Sprite GreyButton;
	public GameObject CollectButton;

	/// <summary>
	/// Maps tax period indexes 0 to 6 to Color1 to Color7. Awake fills it and UpdateWindow reads it
	/// to tint the income bar.
	/// </summary>
	public Dictionary<int, Color> PeriodColors = new Dictionary<int, Color>();
	public Color Color1;
	public Color Color2;
	public Color Color3;
	public Color Color4;
	public Color Color5;
	public Color Color6;
	public Color Color7;


	public GameObject coinsPrefab;
	public RectTransform[] startPoints;
	public RectTransform coinsTarget;
	public RectTransform coinsContainer;

	private void Awake()
	{
		// Only the first instance registers itself and fills PeriodColors, so a later copy keeps
		// an empty map and never tints its bar.
		if (Instance == null)
		{
			Instance = this;

			PeriodColors.Add(0, Color1);
			PeriodColors.Add(1, Color2);
			PeriodColors.Add(2, Color3);
			PeriodColors.Add(3, Color4);
			PeriodColors.Add(4, Color5);
			PeriodColors.Add(5, Color6);
			PeriodColors.Add(6, Color7);
		}
	}

	private void OnEnable()
	{
		// Opening the window stamps the last-collect time with the current server time before the
		// first refresh.
		MainController.LastTaxesCollect = OnlineBuffer.ServerTime;

		// Cancelling first stops a re-enabled window from stacking a second repeating timer. The
		// first tick runs at once (0 s delay) and then every 1 s.
		CancelInvoke("UpdateTaxes");
		InvokeRepeating("UpdateTaxes", 0.0f, 1.0f);

		UpdateWindow();
	}

	private void OnDisable()
	{
		CancelInvoke("UpdateTaxes");
		AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.CollectTax, 3);
	}

	private void Start()
	{
		ServerController.OnTaskUpdate += UpdateTaxes;
		ServerController.OnMapUpdated += UpdateWindow;
	}

	private void OnDestroy()
	{
		ServerController.OnTaskUpdate -= UpdateTaxes;
		ServerController.OnMapUpdated -= UpdateWindow;
	}


	public void Collect()
	{
		// This is the same test that turns the button green in UpdateWindow, so a tap on the grey
		// button does nothing.
		if (MainController.Instance.IsCanCollect() && MainController.CurrentTaxesAmount > 0.0f)
		{
			ServerController.Instance.CollectTaxes();
			MainController.Instance.ResetTaxes();
			SoundController.Instance.PlaySound("TaxCollect");
			MainController.CanCollectTaxes = false;
			MapController.Instance.UpdateCities();

			startCoinsFly();

		}
	}

	/// <summary>
	/// All coins are spawned and placed first, then started in a second pass. There is one coin per
	/// start point, and none if startPoints is empty. Unit local scale under coinsContainer keeps
	/// each coin at the container's scale.
	/// </summary>
	private void startCoinsFly()
	{
		List<ObjectFlyController> coinsFlyObjects = new List<ObjectFlyController>();
		for (int i = 0; i < startPoints.Length; i++)
		{
			GameObject coin = Instantiate(coinsPrefab);
			coin.transform.SetParent(coinsContainer);
			coin.transform.localScale = Vector3.one;
			coin.transform.position = (startPoints[i].position);
			coinsFlyObjects.Add(coin.GetComponent<ObjectFlyController>());
		}

		for (int j = 0; j < coinsFlyObjects.Count; j++)
		{
			coinsFlyObjects[j].StartMoving(coinsTarget);
		}
	}

	public void UpdateTaxes()
	{
		MainController.Instance.UpdateTaxes();
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		GoldTotal.text = MainController.CurrentTaxesAmount.ToString();
		int tax = (int) MainController.TaxesPerHour;
		GoldPerHour.text = "+ " + tax;
		// Seconds since the last tax collect, by server time. For example, with a 3600 s cooldown
		// and 600 s elapsed, 3000 s are shown and the disabled collect state is active.
		int NextTimeStamp = (OnlineBuffer.ServerTime - OnlineBuffer.Instance.LastTaxTime);
		if (NextTimeStamp < BalanceController.TaxesCooldown)
		{
			int Cooldown = BalanceController.TaxesCooldown - NextTimeStamp;
			TimeSpan time = Interface.GetTimeSpan(Cooldown);
			ButtonTimerLabel.text = time.Duration().ToString();
			CollectDisabled.SetActive(true);
			CollectActive.SetActive(false);
		}
		else
		{
			CollectDisabled.SetActive(false);
			CollectActive.SetActive(true);
		}

		// The countdown to the next tax period is truncated to whole seconds.
		TimeSpan time2 = Interface.GetTimeSpan((int) MainController.SecondsToNextPeriod);
		IncomeText.text = time2.Duration().ToString();
		IncomeProgress.SetProgress(MainController.TaxesProgress);

		if (MainController.Instance.IsCanCollect() && MainController.CurrentTaxesAmount > 0.0f)
		{
			CollectButton.GetComponent<Image>().sprite = GreenButton;
		}
		else
		{
			CollectButton.GetComponent<Image>().sprite = GreyButton;
		}

		// The period index is truncated to int. An index outside 0 to 6 leaves the bar's previous
		// color.
		int period = (int) MainController.TaxPeriodIndex;
		if (PeriodColors.ContainsKey(period))
		{
			Color color = PeriodColors[period];
			IncomeProgress.SetColor(color);
		}
	}

	public void CloseWindow()
	{
		Interface.Instance.CloseTaxesWindow();
	}

	public void CheckServerTax()
	{
		ServerController.Instance.GetServerTax();
	}

}
