/*
 * Shows one building type, chosen by TypeID, in the current city's build list. UpdateCard looks up
 * the BuildingInfo and checks whether the city already has that building. A built card gets the
 * constructed look: green border, constructed footer, no lock. An unbuilt card shows its reward
 * and price. When BuildingsWindow reports the city's limit reached, the image is greyed with the
 * disabled material and a lock is shown. Build opens the confirmation window for TypeID and
 * advances tutorial steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingCard : MonoBehaviour
{
    public Text giveCoinsText;
    public Text priceCoinsText;
    public Text buildingName;
    public Text inHourText;

    public GameObject bottom;
    public GameObject bottomConstructed;

    public Image GreenBorder;
    public Image bg;
    public Image BuildImage;
    public Image LockIcon;
    public ImageSwitcher imageSwitcher;
    public ImageSwitcher PriceIconSwitch;

    /// <summary>
    /// Set only by UpdateCard. Build reads it, so a card must be updated before it is pressed.
    /// </summary>
    public bool isAlreadyConstructed;

    public int TypeID;
    private BuildingInfo buildingInfo;
    private BuildingPrice Price;

    // Use this for initialization
    void Start()
    {
    }

    public void UpdateCard()
    {
        buildingInfo = BalanceController.Instance.GetBuildingInfo(TypeID);
        buildingName.text = TextController.Instance.getText(buildingInfo.Name);
        City thisCity = WorldController.Instance.CurrentCity;
        CityBuilding building;
        // Only the returned flag decides the card's look; it is checked against the current city's
        // UserCityID.
        if (buildingInfo.HasBuildingInCity((int) thisCity.UserCityID, out building))
        {
            isAlreadyConstructed = true;
        }
        else
        {
            isAlreadyConstructed = false;
        }
        if (isAlreadyConstructed)
        {
            bottom.SetActive(false);
            GreenBorder.gameObject.SetActive(true);
            bottomConstructed.SetActive(true);
            LockIcon.gameObject.SetActive(false);
            BuildImage.material = null;
        }
        else
        {
            // The limit comes from BuildingsWindow's counts, which its UpdateWindow refreshes just
            // before calling UpdateCards.
            if (BuildingsWindow.Instance.CanBuildMore())
            {
                BuildImage.material = null;
                LockIcon.gameObject.SetActive(false);
            }
            else
            {
                BuildImage.material = Interface.Instance.DisabledMaterial;
                LockIcon.gameObject.SetActive(true);
            }
            bottom.SetActive(true);
            GreenBorder.gameObject.SetActive(false);
            bottomConstructed.SetActive(false);
            SetRewardState();
            // Gold takes priority over crystal. When the price is null, or both amounts are zero,
            // the price text and icon keep whatever they last showed.
            BuildingPrice price = buildingInfo.GetPrice();
            if (price != null)
            {
                if (price.ConditionGold > 0)
                {
                    priceCoinsText.text = string.Empty + price.ConditionGold;
                    PriceIconSwitch.SetState(0);
                }
                else if (price.ConditionCrystal > 0)
                {
                    priceCoinsText.text = string.Empty + price.ConditionCrystal;
                    PriceIconSwitch.SetState(1);
                }
            }
        }
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

    public void Build()
    {
        // These tutorial notifications fire on every press, even on a card that is already built.
        AdditionalTutor.Instance.actionTutorial(AdditionalTutor.TutorialType.Build1, 3);
        AdditionalTutor.Instance.allBuildCheck(2);
        if (!isAlreadyConstructed)
        {
            if (BuildingsWindow.Instance.CanBuildMore())
            {
                // When the building info gives no price, a message with the Label_BuildingLimit
                // text is shown instead. When the city is at its limit, nothing opens at all.
                if (BalanceController.Instance.GetBuildingInfo(TypeID).GetPrice() != null)
                {
                    // Message window 8 must be a BuildingConfirm, or this cast throws.
                    BuildingConfirm confirm = (BuildingConfirm)Interface.Instance.GetMessageWindow(8);
                    confirm.SetBuildInfo(TypeID);
                    Interface.Instance.ShowMessageWindow(confirm);
                }
                else
                {
                    Interface.Instance.ShowMessageWindow(1,TextController.Instance.getText("Label_BuildingLimit"));
                }
            }

            // Step 32 finishes on any press of an unbuilt card, whether or not a window opened.
            if (TutorialController.Step == 32)
            {
                TutorialController.Instance.FinishStep(32);
            }
        }
    }

    /// <summary>
    /// Takes the first nonzero reward in the order gold, crystal, training points, dust, quest
    /// points, and falls back to experience. The state is the ImageSwitcher index, 0 to 5. For
    /// example, gold 0 and crystal 5 gives "+5" with state 1.
    /// </summary>
    private void SetRewardState()
    {
        int state = 0;
        string addString = "0";

        if (buildingInfo.GoldReward > 0)
        {
            addString = buildingInfo.GoldReward.ToString();
            state = 0;
        }
        else if (buildingInfo.CrystalReward > 0)
        {
            addString = buildingInfo.CrystalReward.ToString();
            state = 1;
        }
        else if (buildingInfo.TrainingPoints > 0)
        {
            addString = buildingInfo.TrainingPoints.ToString();
            state = 2;
        }
        else if (buildingInfo.DustReward > 0)
        {
            addString = buildingInfo.DustReward.ToString();
            state = 3;
        }
        else if (buildingInfo.QuestPoints > 0)
        {
            addString = buildingInfo.QuestPoints.ToString();
            state = 4;
        }
        else
        {
            addString = buildingInfo.ExpReward.ToString();
            state = 5;
        }
        // Only the gold reward (state 0) keeps the per-hour label. Nothing here turns it back on,
        // so once hidden it stays hidden on that card.
        if (state > 0)
        {
            inHourText.gameObject.SetActive(false);
        }        
        giveCoinsText.text = "+" + addString;
        imageSwitcher.SetState(state);
    }
    
}
