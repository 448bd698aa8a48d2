using UnityEngine;

/// <summary>
/// The running clan war as the server last sent it.
/// </summary>
public class ClanWarController : MonoBehaviour {
	public static ClanWarController Instance;
	public static System.Action OnDataUpdate;

	public bool Active;
	public bool Finished;
	public Clan Clan1;
	public Clan Clan2;
	public int ClanID1;
	public int ClanID2;
	public int Clan1Score;
	public int Clan2Score;
	public int Phase;

	void Awake() {
		Instance = this;
	}

	public bool IsHasClanWarNow() {
		return Active;
	}

	public bool isWarFinished() {
		return Finished;
	}
}
