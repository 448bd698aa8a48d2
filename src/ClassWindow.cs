/*
 * Runs the class advancement screen for the hero selected in Interface. On each enable it loads up
 * to two next subclasses into the two cards, selects the first, and shows the hero's level, name
 * and current class. Cards report choices back through SelectedClass, Refresh and SelectCard, and
 * Engage pays the selected class's crystal price and asks the server to advance the hero. The
 * window closes itself when the profile changes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClassWindow : MonoBehaviour {
	public static ClassWindow Instance;
	public List<ClassCard> CardList;
	public Text LvlLabel;
	public Text NameLabel;
	public Text ClassLabel;
	public Text NextClassLabel;
	public GameObject AdvanceButton;

	public Hero CurrentHero;

	public GameObject Shield;
	public Transform ShieldPoint1;
	public Transform ShieldPoint2;
	public Image SelectRect;

	public SubClass SelectedClass;
	public bool isSelected;

	void Awake () {
		// The first instance becomes the singleton the cards talk to and numbers the first two
		// cards, so CardList needs at least two entries.
		if (Instance == null) {
			Instance = this;
			CardList [0].Index = 0;
			CardList [1].Index = 1;
		}
	}

	void Start () {
		MainController.OnProfileChanged += CloseWindow;
	}

	void OnDestroy () {
		MainController.OnProfileChanged -= CloseWindow;
	}

	void OnEnable () {
		CurrentHero = Interface.Instance.SelectedHero;
		Player.Instance.UpdateHeroParameters ();
		AdvanceButton.SetActive (false);
		// Cards are loaded before card 0's class is read, so the default selection is the first
		// offered class, or null when none was found, which keeps the advance button hidden.
		LoadSubClasses ();
		SelectedClass = CardList [0].GetClass ();
		SelectCard (0);
		UpdateWindow ();
	}

	public void CloseWindow () {
		// The check on this guards against a destroyed object.
		if (this != null && gameObject.activeInHierarchy) {
			Interface.Instance.CloseClassWindow ();
		}
	}

	public void UpdateWindow () {
		if (this != null && gameObject.activeInHierarchy) {
			if (CurrentHero != null) {
				LvlLabel.text = CurrentHero.Level.ToString ();
				NameLabel.text = TextController.Instance.getText (CurrentHero.Name);
				SubClass classInfo = BalanceController.Instance.getSubClass (CurrentHero.BasicClass, CurrentHero.HeroSubClass);
				// Subclass 0 means the hero still has its basic class, which is shown by its basic
				// name.
				if (CurrentHero.HeroSubClass == 0) {
					ClassLabel.text = TextController.Instance.getText (classInfo.BasicName);
				} else {
					ClassLabel.text = TextController.Instance.getText (classInfo.ClassName);
				}

				if (SelectedClass != null) {
					NextClassLabel.text = TextController.Instance.getText (SelectedClass.ClassName);
					AdvanceButton.SetActive (true);
				} else {
					NextClassLabel.text = string.Empty;
					AdvanceButton.SetActive (false);
				}
			}
		}
	}

	void LoadSubClasses () {
		Branch branch = BalanceController.Instance.getBranch (CurrentHero.BasicClass);
		if (branch != null) {
			for (int i = 0; i < 2; i++) {
				ClassCard card = CardList [i];
				bool outofid = false;
				SubClass sc = branch.GetNextClass (CurrentHero.HeroSubClass, i, out outofid);
				// A missing next class is logged and clears the card's class, so it offers nothing.
				if (sc != null && !outofid) {
					card.SetClass ((int)sc.BasicClass, (int)sc.ID);
					card.CurrentHero = CurrentHero;
					card.UpdateWindow ();
				} else {
					card.SetClass (CurrentHero.BasicClass, -1);
					string message = "Class Not Finded: Out of Class ID";
					ServerController.Instance.SendLog (2, message, false);
				}
			}
		}
	}

	public void SelectCard (int index) {
		if (index == 0) {
			Shield.transform.SetParent (ShieldPoint1);
			Shield.transform.localPosition = Vector3.zero;
			SelectRect.transform.SetParent (CardList [0].transform);
			// Sibling index 1 places the marker right after the card's first child in drawing
			// order; an index other than 0 or 1 moves nothing.
			SelectRect.transform.SetSiblingIndex (1);
			SelectRect.transform.localPosition = new Vector3 (0, -31.9f, 0);
		} else if (index == 1) {
			Shield.transform.SetParent (ShieldPoint2);
			Shield.transform.localPosition = Vector3.zero;
			SelectRect.transform.SetParent (CardList [1].transform);
			SelectRect.transform.SetSiblingIndex (1);
			SelectRect.transform.localPosition = new Vector3 (0, -31.9f, 0);
		}
	}

	public void Refresh (int window_code) {
		foreach (ClassCard card in CardList) {
			// ClassCard.Select passes its own GetHashCode, so only the calling card keeps its
			// selected flag.
			if (card.GetHashCode () != window_code) {
				card.Deselect ();
			}
		}
	}

	public void Engage () {
		if (SelectedClass != null) {
			int price = (int)SelectedClass.Price;
			// Crystals are deducted locally before the server request. When short, the missing
			// amount is shown: a price of 500 with 320 crystals asks for 180 more.
			if (price <= (int)Player.Instance.Crystals) {
				Player.Instance.SpendCrystals (price);
				ServerController.Instance.ClassUp (CurrentHero.ID, (int)SelectedClass.ID);
			} else {
				int missingCrystals = price - (int)Player.Instance.Crystals;
				Interface.Instance.ShowNeedResource (missingCrystals, ResourceType.Crystals);
			}
		}
	}

	public void Back () {
		Interface.Instance.CloseClassWindow ();
		Interface.Instance.OpenHeroWindow (CurrentHero);
	}
}
