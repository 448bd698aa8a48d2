/*
 * Runs the hero team screen. It pages the player's heroes across the TeamList cards, VisibleCount
 * (6) per page, and sums the health of team members on the current page. It also shows team fill
 * against TeamSlots, plus page dots. SetCurrentCard and SetCurrentHero store the card and hero
 * that ShowButtons places the action buttons over; those buttons add to or remove from the team,
 * sell after confirmation, or start a consume flow. That flow has two steps: UseHero records the
 * picked hero and sets StartHeroUse, then UseCurrentHero records a target and opens the
 * confirmation, whose ConfirmUse sends both IDs to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamManager : MonoBehaviour
{
	public GameObject ManageButtons;
	public GameObject FromTeamButton;
	public GameObject ToTeamButton;
	public Hero CurrrentHero = null;
	private CardHeroTeam CurrentCard = null;

	public static TeamManager Instance;

	public Sprite SpriteNormal;
	public Sprite SpriteSelected;

	/// <summary>
	/// UpdateWindow recomputes PageCount. PageNumber is zero-based.
	/// </summary>
	private int PageCount = 1;
	private int VisibleCount = 6;
	private int PageNumber = 0;

	public ColorBar Bar;
	public Text CountLabel;
	public Text HealthPoints;
	public List<Image> BottomDots = new List<Image>();

	public List<CardHeroTeam> TeamList = new List<CardHeroTeam>();

	private CardHeroTeam PickedCard = null;
	private int PickedHeroID = 0;
	private int TargetHeroID = 0;
	private Hero PickedHero = null;
	/// <summary>
	/// True between UseHero picking a hero to consume and UseCurrentHero choosing a target or
	/// cancelling.
	/// </summary>
	public bool StartHeroUse = false;

	public Color UseSelectColor;
	public Color UpgradedColor;


	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	private void Start()
	{
		MainController.OnProfileChanged += UpdateWindow;
	}

	private void OnDestroy()
	{
		MainController.OnProfileChanged -= UpdateWindow;
	}

	void OnEnable()
	{
		Player.Instance.UpdateHeroParameters();
		StartHeroUse = false;
		ManageButtons.SetActive(false);
		PickedHeroID = 0;
		TargetHeroID = 0;

		UpdateWindow();
		// Setting -1 and then calling Next always lands on page 0 and redraws. With several pages,
		// -1 + 1 = 0; with one page, the else branch resets to 0.
		PageNumber = -1;
		Next();
	}

	public void UpdateWindow()
	{
		// Guards calls that arrive through OnProfileChanged while this object is destroyed or
		// inactive; in that case nothing is redrawn.
		if (this != null && gameObject.activeInHierarchy)
		{
			if (Player.Instance != null)
			{
				// Ceiling division. For example, 13 heroes give 13 / 6 = 2, plus 1 for the
				// remainder, so 3 pages; 0 heroes still give 1 page.
				PageCount = Player.Instance.getHeroesCount() / VisibleCount;
				if (Player.Instance.getHeroesCount() % VisibleCount > 0)
				{
					PageCount++;
				}
				if (PageCount == 0)
				{
					PageCount = 1;
				}
				// A page lost to a sold or consumed hero moves the view to the new last page.
				if (PageNumber >= PageCount)
				{
					PageNumber = PageCount - 1;
				}

				int i = 0;
				// Index of the first hero on this page; page 2 starts at 12. Cards past the last
				// hero are hidden.
				int id = PageNumber * VisibleCount;

				foreach (CardHeroTeam card in TeamList)
				{
					Hero h = Player.Instance.getHeroAtIndex(id);
					
					if (h != null)
					{
						// The picked hero's card keeps its use-select highlight across redraws.
						if (h.ID != PickedHeroID)
						{
							card.SetNormal();
						}
						card.ShowCard();
						card.SetHero(h);
						card.UpdateWindow();
						if ((bool) h.isChoosen)
						{
							i += h.Health;
						}
					}
					else
					{
						card.HideCard();
					}
					id++;
				}

				// When no visible card is in the team, the total shows 0.
				TotalHP = i;
				HealthPoints.text = TotalHP.ToString();

				int teamCount = Player.Instance.getTeamCount();
				// Fraction of team slots filled; for example, 3 of 5 gives 0.6.
				float progr = (float)teamCount / (float)Player.Instance.TeamSlots;
				Bar.SetProgress(progr);
				CountLabel.text = "" + teamCount + "/" + Player.Instance.TeamSlots;

				// Shows one dot per page, up to BottomDots.Count. The current page's dot is white,
				// the others grey, and dots beyond PageCount are hidden.
				int j = 0;
				foreach (Image img in BottomDots)
				{
					if (j < PageCount)
					{
						if (j == PageNumber)
						{
							img.color = Color.white;
						}
						else
						{
							img.color = Color.grey;
						}
						img.gameObject.SetActive(true);
					}
					else
					{
						img.gameObject.SetActive(false);
					}
					j++;
				}
			}
		}
	}

	/// <summary>
	/// With no CurrrentHero, the To and From team buttons keep their previous state, but the group
	/// is still shown.
	/// </summary>
	public void ShowButtons()
	{
		if (CurrentCard != null)
		{
			Vector3 newPos = CurrentCard.transform.position;
			ManageButtons.transform.position = newPos;
			if (CurrrentHero != null)
			{
				if (!(bool)CurrrentHero.isChoosen)
				{
					ToTeamButton.SetActive(true);
					FromTeamButton.SetActive(false);
				}
				else
				{
					ToTeamButton.SetActive(false);
					FromTeamButton.SetActive(true);
				}
			}

			ManageButtons.SetActive(true);
		}
	}

	public void CloseButtons()
	{
		// Clearing CurrrentHero makes ToTeam and SellHero do nothing until a hero is set again.
		CurrrentHero = null;
		ManageButtons.SetActive(false);
	}

	public void SetCurrentCard(CardHeroTeam card)
	{
		CurrentCard = card;
	}

	public void ConfirmSell()
	{
		// This reads CurrrentHero, which SellHero left set, before CloseButtons clears it.
		ServerController.Instance.SellHero(CurrrentHero.ID);
		CloseButtons();
		Interface.Instance.CloseMessageWindow(3);
	}

	public void CancelSell()
	{
		Interface.Instance.CloseMessageWindow(3);
		CloseButtons();
	}


	/// <summary>
	/// The XP shown is the picked hero's consume efficiency times its primary stat, truncated. For
	/// example, 0.5 × 41 = 20.5 becomes 20. In the message, &lt;x&gt; becomes the consumed hero,
	/// &lt;y&gt; the target and &lt;n&gt; a line break.
	/// </summary>
	public void ShowConfirmUse(Hero targetHero)
	{
		UseConfirm win = (UseConfirm)Interface.Instance.GetMessageWindow(4);
		string msg = TextController.Instance.getText("msg.use_text");

		msg = msg.Replace("<x>", PickedHero.FullName);
		msg = msg.Replace("<y>", targetHero.FullName);
		msg = msg.Replace("<n>", "\n");

		float xpCoef = BalanceController.Instance.GetConsumeEfficiency(PickedHero);
		float par = (float)PickedHero.GetParameter(PickedHero.PrimaryStatID);
		float XPToAdd = xpCoef * par;
		int xP = (int)XPToAdd;
		win.SetInfo(msg, targetHero.PrimaryStatID, xP);

		Interface.Instance.ShowMessageWindow(win);
	}

	public void CancelUse()
	{
		// Clearing both IDs stops UpdateWindow from keeping any card's use highlight.
		TargetHeroID = 0;
		PickedHeroID = 0;
		Interface.Instance.CloseMessageWindow(4);
		CloseButtons();
		ResetAllColors();
	}


	public void ConfirmUse()
	{
		ServerController.Instance.UseHero(PickedHeroID, TargetHeroID);
		Interface.Instance.CloseMessageWindow(4);
		CloseButtons();
		ResetAllColors();
	}


	public void ShowConfirmSell(Hero hero)
	{
		PurchaseConfirm win = (PurchaseConfirm) Interface.Instance.GetMessageWindow(3);

		int price = BalanceController.Instance.GetHeroSellPrice(hero);

		win.SetInfo(hero.FullName, price);

		Interface.Instance.ShowMessageWindow(win);
	}

	private int TotalHP = 0;

	/// <summary>
	/// This step is ignored unless StartHeroUse is set. Tapping the picked hero again cancels the
	/// flow. A ConsumeUpgraded target gets a message and the flow stays active. Any other hero
	/// becomes the target and opens the confirmation.
	/// </summary>
	public void UseCurrentHero(Hero hero)
	{
		if (StartHeroUse)
		{
			if (hero.ID != PickedHeroID)
			{
				if (!(bool)hero.ConsumeUpgraded)
				{
					if (hero.ID != PickedHeroID)
					{
						TargetHeroID = hero.ID;
						PickedCard.SetNormal();
						ShowConfirmUse(hero);
						StartHeroUse = false;
					}
				}
				else
				{
					string msg = TextController.Instance.getText("msg.consume.1");
					msg = TextController.MakeEnterByTag(msg);
					Interface.Instance.ShowMessageWindow(1, msg);
				}
			}
			else
			{
				TargetHeroID = 0;
				PickedHeroID = 0;
				StartHeroUse = false;
				UpdateWindow();
				ResetAllColors();
			}
		}
	}

	public void SetCurrentHero(Hero hero)
	{
		CurrrentHero = hero;
	}

	public void OpenProfile()
	{
		Interface.Instance.CloseTeamWindow();
		Interface.Instance.OpenHeroWindow(CurrrentHero);
	}

	public void SellHero()
	{
		if (CurrrentHero != null)
		{
			// Refuses to sell a team member if the team would be left empty, and refuses any sale
			// that would leave the player with no heroes.
			bool check = true;
			if ((bool)CurrrentHero.isChoosen)
			{
				if (Player.Instance.getTeamCount() <= 1)
				{
					check = false;
				}
			}

			if (Player.Instance.getHeroesCount() <= 1)
			{
				check = false;
			}

			if (check)
			{
				ShowConfirmSell(CurrrentHero);
			}
			else
			{
				Debug.Log("You can't sell last hero");
				string msg = TextController.Instance.getText("msg.team.2");

				Interface.Instance.ShowMessageWindow(1, msg);
				CloseButtons();
			}
		}
	}

	public void UseHero()
	{
		// Consuming needs at least two heroes, because the target must be a different hero.
		if (Player.Instance.getHeroesCount() <= 1)
		{
			string msg = TextController.Instance.getText("msg.team.3");
			Interface.Instance.ShowMessageWindow(1, msg);
			CloseButtons();
		}
		else
		{
			PickedHeroID = CurrrentHero.ID;
			PickedHero = CurrrentHero;
			StartHeroUse = true;

			CloseButtons();

			// PickedCard holds the highlighted card, so UseCurrentHero can reset it after
			// CurrentCard has moved to the target.
			PickedCard = CurrentCard;

			CurrentCard.SetUseSelect();

			// Each card marks whether it can take the picked hero.
			CheckPossibleUse();
		}
	}

	public void CheckPossibleUse()
	{
		foreach (CardHeroTeam card in TeamList)
		{
			card.CheckUsability(PickedHeroID);
		}
	}

	public void ResetAllColors()
	{
		foreach (CardHeroTeam card in TeamList)
		{
			card.SetNormal();
		}
	}

	public void ToTeam()
	{
		if (CurrrentHero != null)
		{
			if (!(bool)CurrrentHero.isChoosen)
			{
				Player.Instance.AddToTeam(CurrrentHero);
			}
			else
			{
				Player.Instance.RemoveFromTeam(CurrrentHero);
			}
			CloseButtons();

			UpdateWindow();
		}
	}

	/// <summary>
	/// Wraps around; with 3 pages, page 2 goes to page 0.
	/// </summary>
	public void Next()
	{
		CloseButtons();
		if (PageCount > 1)
		{
			if (PageNumber + 1 < PageCount)
			{
				PageNumber++;
			}
			else
			{
				PageNumber = 0;
			}
			UpdateWindow();
		}
		else if (PageNumber != 0)
		{
			PageNumber = 0;
			UpdateWindow();
		}
	}

	public void Prev()
	{
		CloseButtons();
		if (PageNumber > 0)
		{
			PageNumber--;
		}
		else
		{
			// From page 0, wraps to the last page.
			PageNumber = PageCount - 1;
		}
		UpdateWindow();
	}

	public void CloseWindow()
	{
		// Also closes the sell (3) and use (4) confirmation windows this screen opens.
		CloseButtons();
		Interface.Instance.CloseTeamWindow();
		Interface.Instance.CloseMessageWindow(3);
		Interface.Instance.CloseMessageWindow(4);
	}

}
