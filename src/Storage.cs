using UnityEngine;

/// <summary>
/// Sprites set in the scene, indexed by stat, class and league id, and the clan level table.
/// </summary>
public class Storage : MonoBehaviour {
	public static Storage Instance;
	public Sprite[] StatIcons = new Sprite[0];
	public Sprite[] ClassIcons = new Sprite[0];
	public Sprite[] LeagueIcons = new Sprite[0];

	void Awake() {
		Instance = this;
	}

	private static Sprite Get(Sprite[] list, int id) {
		return id >= 0 && id < list.Length ? list[id] : null;
	}

	public Sprite GetStatIcon(int id) {
		return Get(StatIcons, id);
	}

	public Sprite GetClassIcon(int id) {
		return Get(ClassIcons, id);
	}

	public Sprite GetLeagueIcon(int id) {
		return Get(LeagueIcons, id);
	}

	public ClanLevelInfo GetClanLevel(int level) {
		ClanLevelInfo info;
		return BalanceController.Instance.ClanLevels.TryGetValue(level, out info) ? info : null;
	}
}
