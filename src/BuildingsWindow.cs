/*
 * Singleton window for building in the current city. UpdateWindow runs on enable, after city
 * navigation, and on ServerController's building-update event. It reads the city's current and
 * maximum building counts, shows them as text and a progress bar, refreshes the cards and shows
 * the tax amount. While the window is enabled, UpdateTaxes runs every second to show the cooldown
 * until taxes can be collected. Next and Prev move to another captured city that can still build.
 * Build asks the server to create a building while under the limit.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BuildingsWindow : MonoBehaviour
{
    public static BuildingsWindow Instance { get; private set; }
    public BuildingsPanel panel;
    public ColorBar progressBar;
    public Button collectButton;
    public Text collectedText;
    public Text taxesText;
    public Text CollectLabel;
    public Text TaxTimer;

    public Text CityName;

    public Sprite greenSprite;
    public Sprite greySprite;
    private int currentMaxBuilding;
    /// <summary>
    /// Holds the default limit of 6 until UpdateWindow replaces it with the city's own maximum.
    /// </summary>
    private int MAX_BUILDING = 6;
    private int constructedBuilding;
    private City CurrentCity;

    public int BuildCount
    {
        get { return constructedBuilding; }
        set { constructedBuilding = value; }
    }

    public int MaxBuildCount
    {
        get { return MAX_BUILDING; }
        set { MAX_BUILDING = value; }
    }

    public bool CanBuildMore()
    {
        if (BuildCount < MaxBuildCount)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // These handlers are added here and removed when the window is destroyed.
        ServerController.OnBuildingUpdate += UpdateWindow;
        MainController.OnTaxesChanged += UpdateTaxes;
    }

    void OnDestroy()
    {
        ServerController.OnBuildingUpdate -= UpdateWindow;
        MainController.OnTaxesChanged -= UpdateTaxes;
    }

    void OnEnable()
    {
        // Each opening of the window stamps LastTaxesCollect with the current server time.
        MainController.LastTaxesCollect = OnlineBuffer.ServerTime;
        // Cancelling first keeps a single repeating call if OnEnable runs again. OnDisable cancels
        // it when the window closes.
        CancelInvoke("UpdateTaxes");
        InvokeRepeating("UpdateTaxes", 0f, 1f);

        UpdateWindow();

        if (TutorialController.Step == 31)
        {
            TutorialController.Instance.FinishStep(31);
        }
        AdditionalTutor.Instance.allBuildCheck(1);
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.Build1, 1);
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.CollectTax, 1);
    }

    void OnDisable()
    {
        AdditionalTutor.Instance.allBuildCheck(2, true);
        AdditionalTutor.Instance.checkTutorialCancel(AdditionalTutor.TutorialType.CollectTax,2);
        CancelInvoke("UpdateTaxes");
    }

    public void UpdateTaxes()
    {
        // For example, with a cooldown of 3600 and 600 seconds since the last tax, 3000 seconds
        // remain. The timer then shows that duration and the label moves up 8.5 to make room. Once
        // the elapsed time reaches the cooldown, the timer is cleared and the label is recentred.
        int deltaTime = OnlineBuffer.ServerTime - OnlineBuffer.Instance.LastTaxTime;
        if (deltaTime < BalanceController.TaxesCooldown)
        {
            int secondsToCollect = BalanceController.TaxesCooldown - deltaTime;
            TimeSpan ts = Interface.GetTimeSpan(secondsToCollect);
            TaxTimer.text = ts.Duration().ToString();
            CollectLabel.gameObject.transform.localPosition = new Vector3(0, 8.5F, 0);
        }
        else
        {
            TaxTimer.text = string.Empty;
            CollectLabel.gameObject.transform.localPosition = Vector3.zero;
        }
    }

    public void Collect()
    {
        if (TutorialController.Step == 33)
        {
            TutorialController.Instance.FinishStep(33);
        }
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.CollectTax, 2);
        Interface.Instance.OpenTaxesWindow();
    }

    /// <summary>
    /// Scans upward from the current ID plus one to the last island ID, for at most 40 tries, and
    /// stops at the first captured city that can still build. For example, from city 4, where city
    /// 5 is not captured and city 6 qualifies, it moves to 6. If no city qualifies, the current
    /// city stays as it was.
    /// </summary>
    public void Next()
    {
        City currenCity = WorldController.Instance.CurrentCity;

        int nextID = (int)(currenCity.ID + 1);
        int lastId = WorldController.Instance.GetLastIslandID();
        bool findCity = false;
        int counter = 0;
        City city = null;
        while (nextID <= lastId && findCity == false && counter < 40)
        {
            city = WorldController.Instance.GetCity(nextID);
            if (city != null)
            {
                if (city.Status == BuildingStatus.Captured)
                {
                    if (city.IsCanBuildMore() == true)
                        findCity = true;
                }
            }
            // The ID only advances on a miss, so after a hit, city is the matched one.
            if (!findCity)
            {
                nextID++;
            }
            counter++;
        }
        if (findCity)
        {
            if (city != null)
            {
                WorldController.Instance.SetCurrentCity(city);
                UpdateWindow();
            }
        }
    }

    /// <summary>
    /// Mirrors Next, scanning downward from the current ID minus one to GetFirstCityID, with the
    /// same 40-try cap.
    /// </summary>
    public void Prev()
    {
        City currenCity = WorldController.Instance.CurrentCity;

        int prevId = (int)(currenCity.ID - 1);
        int firstId = WorldController.Instance.GetFirstCityID();

        bool findCity = false;
        int counter = 0;
        City city = null;

        while (prevId >= firstId && findCity == false && counter < 40)
        {
            city = WorldController.Instance.GetCity(prevId);
            if (city != null)
            {
                if (city.Status == BuildingStatus.Captured)
                {
                    if (city.IsCanBuildMore())
                        findCity = true;
                }
            }
            if (!findCity)
            {
                prevId--;
            }
            counter++;
        }
        if (findCity)
        {
            if (city != null)
            {
                WorldController.Instance.SetCurrentCity(city);
                UpdateWindow();
            }
        }
    }

    /// <summary>
    /// The limit check uses the counts from the last UpdateWindow, not a fresh read from the city.
    /// </summary>
    public void Build(int buildingID)
    {
        CurrentCity = WorldController.Instance.CurrentCity;
        if (CurrentCity != null)
        {
            if (BuildCount < MaxBuildCount)
            {
                ServerController.Instance.CreateBuilding((int) CurrentCity.UserCityID, buildingID);
            }
            else
            {
                Debug.Log("Max Building Reached");
            }
        }
    }

    public void CloseThisWindow()
    {
        Interface.Instance.CloseBuildingsWindow();
    }

    /// <summary>
    /// Does nothing when there is no current city or the window is inactive. A refresh skipped this
    /// way happens on the next OnEnable instead.
    /// </summary>
    public void UpdateWindow()
    {
        if (WorldController.Instance.CurrentCity != null)
        {
            if (gameObject.activeSelf)
            {
                CurrentCity = WorldController.Instance.CurrentCity;
                CityName.text = TextController.Instance.getText(CurrentCity.Name);
                MaxBuildCount = CurrentCity.GetMaxBuildings();
                BuildCount = CurrentCity.GetBuildingCount();
                collectedText.text = StringConcatenator.Instance.Add(BuildCount.ToString()).Add("/").Add(
                    MaxBuildCount.ToString()).getString();
                // For example, 2 buildings of 5 shows "2/5" and a progress of 0.4. With a maximum
                // of 0, float division gives NaN or infinity rather than throwing.
                float progress = (float) BuildCount/(float) MaxBuildCount;
                progressBar.SetProgress(progress);
                panel.UpdateCards();
                taxesText.text = MainController.CurrentTaxesAmount.ToString();
            }
        }
    }
}
