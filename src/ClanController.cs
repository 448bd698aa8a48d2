using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's clan, his rank in it, the regions it holds and the clan looked up last.
/// </summary>
public class ClanController : MonoBehaviour {
	public static ClanController Instance;
	public static int CurrentRank;

	public int ClanID;
	public Clan CurrentClan;
	public Clan PreviewClan;
	public int Level;
	public int RegionsCount;
	public List<ClanWarRegion> Regions = new List<ClanWarRegion>();
	public int IncomeHourGold;
	public int IncomeHourCrystal;
	public ClanViewType ViewMode;

	void Awake() {
		Instance = this;
	}

	public string getClanRankName(int rank) {
		return TextController.Instance.getText("ClanRank." + rank);
	}

	public void SetVievMode(ClanViewType type) {
		ViewMode = type;
	}

	/// <summary>
	/// The clan window shows the clan looked up last, or the player's own when none was.
	/// </summary>
	public Clan GetShownClan() {
		return ViewMode == ClanViewType.Preview && PreviewClan != null ? PreviewClan : CurrentClan;
	}

	public void DeclineUserRequest(int userID) {
		LogController.Log("Clan request of user " + userID + " declined", LogController.LogType.Info);
	}
}
