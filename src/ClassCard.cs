/*
 * Shows one candidate subclass on the class advancement screen: the hero's look in that class, up
 * to three stat bonuses, the name, price and icon. ClassWindow fills it by calling SetClass,
 * setting CurrentHero and then calling UpdateWindow, which needs both. A click goes to Select,
 * which hands the card's class to the ClassWindow singleton, clears the other card's flag and
 * moves the selection marker here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClassCard : MonoBehaviour {
    public TextMeshProUGUI ClassLabel;
    public Image ClassIcon;
    public Text Bonus1;
    public Text Bonus2;
    public TextMeshProUGUI Bonus1Desc;
    public TextMeshProUGUI Bonus2Desc;
    public Text Bonus3;
    public Image BonusIcon1;
    public Image BonusIcon2;
    public Image BonusIcon3;
    public Text PriceLabel;
    public Text ClassDesc;

    ButtonState ButtonStates;
    Image Background;
    public Transform HeroPlace;
    /// <summary>
    /// Guards Select so the window's selection is set up only on the first click; OnEnable and
    /// Refresh clear it.
    /// </summary>
    private bool selected = false;

    private SubClass CurrentClass;

    public ImageSwitcher EffectSwitcher;
    public int Index;

    /// <summary>
    /// Vertical positions of ParamPanel for one and for two bonuses; with none or three the panel
    /// keeps its current position.
    /// </summary>
    private float PanelPos1 = -94;
    private float PanelPos2 = -70;
    /// <summary>
    /// Scale applied to the hero portrait on every redraw.
    /// </summary>
    private Vector3 HeroScale = new Vector3(0.7f, 0.7f, 1);

    public HeroProfile ProfileObject;
    public GameObject BonusPanel1;
    public GameObject BonusPanel2;
    public GameObject ParamPanel;

    void Start () {

    }

    public Hero CurrentHero;

    public void OnEnable () {
        ButtonStates = GetComponent<ButtonState>();
        Background = GetComponent<Image>();
        Deselect();
    }

    /// <summary>
    /// Refresh receives this card's hash code so every other card is deselected, and SelectCard
    /// receives Index to place the marker. The window's labels are redrawn on every click, whether
    /// or not the card was already selected.
    /// </summary>
    public void Select () {
        if (!selected) {
            selected = true;
            ClassWindow.Instance.isSelected = true;
            ClassWindow.Instance.SelectedClass = CurrentClass;
            ClassWindow.Instance.Refresh(GetHashCode());
            ClassWindow.Instance.SelectCard(Index);
        }

        ClassWindow.Instance.UpdateWindow();
    }

    public void Deselect () {
        selected = false;
    }

    public SubClass GetClass () {
        return CurrentClass;
    }

    public void SetClass (int basic, int classID) {
        CurrentClass = BalanceController.Instance.getSubClass(basic, classID);
    }

    public void UpdateWindow () {
        if (CurrentClass != null)  {
            // BasicClass counts from 1 while switcher states count from 0, so basic class 2 picks
            // state 1; a basic class of 0 leaves the effect unchanged.
            int index = (int)CurrentClass.BasicClass -1;
            if(index >= 0) {
                EffectSwitcher.SetState (index);
            }
            ProfileObject.SetScale (HeroScale);
            // The last argument is true for heroes whose rarity level is 4 or higher.
            ProfileObject.UpdateProfile(CurrentClass, Enums.ProfileType.Dynamic, CurrentHero.RareLevel >= 4);
            BonusEffect bonus = BalanceController.Instance.GetClassBonus((int)CurrentClass.ID);
            // The bonus count sets both the layout and the rows shown: with 2 bonuses the panel
            // moves to -70, rows one and two are filled, and the third text and icon are hidden.
            int count = bonus.GetCount();
            if (count == 1) {
                Vector2 pos = ParamPanel.transform.localPosition;
                pos.y = PanelPos1;
                ParamPanel.transform.localPosition = pos;
            }
            if (count == 2) {
                Vector2 pos = ParamPanel.transform.localPosition;
                pos.y = PanelPos2;
                ParamPanel.transform.localPosition = pos;
            }
            if (count > 0) {
                // Each row shows the bonus value in its percent form and the stat's localised
                // name; the old icon stays when no sprite is found.
                StatNode node = bonus.GetEffectAtIndex(0);
                Bonus1.text = node.ValueWithPercent.ToString();
                BasicStat stat = BalanceController.Instance.GetStat((int)node.ID);
                if (stat != null) {
                    TextController.Instance.SetText(Bonus1Desc, TextController.Instance.getText(stat.Name), TextController.TextParams.NONE);
                }
                Sprite icon1 = Storage.Instance.GetStatIcon((int)node.ID);
                if (icon1 != null) {
                    BonusIcon1.sprite = icon1;
                }
                BonusPanel1.SetActive(true);
            } else {
                BonusPanel1.SetActive(false);
            }
            if (count > 1) {
                StatNode node = bonus.GetEffectAtIndex(1);
                Bonus2.text = node.ValueWithPercent.ToString();
                BasicStat stat = BalanceController.Instance.GetStat((int)node.ID);
                if (stat != null) {
                    TextController.Instance.SetText(Bonus2Desc, TextController.Instance.getText(stat.Name), TextController.TextParams.NONE);
                }
                Sprite icon1 = Storage.Instance.GetStatIcon((int)node.ID);
                if (icon1 != null) {
                    BonusIcon2.sprite = icon1;
                }
                BonusPanel2.SetActive(true);
            } else {
                BonusPanel2.SetActive(false);
            }
            // The third bonus has no description or panel toggle; its text and icon show only
            // with a third bonus.
            Bonus3.gameObject.SetActive(count > 2);
            BonusIcon3.gameObject.SetActive(count > 2);
            if (count > 2) {
                StatNode node = bonus.GetEffectAtIndex(2);
                Bonus3.text = node.ValueWithPercent.ToString();
                Sprite icon1 = Storage.Instance.GetStatIcon((int)node.ID);
                if (icon1 != null) {
                    BonusIcon3.sprite = icon1;
                }
            }
            string className = TextController.Instance.getText(CurrentClass.ClassName);
            TextController.Instance.SetText(ClassLabel, TextController.MakeEnter(className), TextController.TextParams.NONE);
            PriceLabel.text = CurrentClass.Price.ToString();

            Sprite ClassImg = Storage.Instance.GetClassIcon((int)CurrentClass.ID);
            if (ClassImg != null) {
                ClassIcon.sprite = ClassImg;
                // SetNativeSize resizes the icon to the new sprite's own pixel size.
                ClassIcon.SetNativeSize();
            }

        }
    }
}
