using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's data and server clock as the last reply left them, and the enemy team of the next
/// battle.
/// </summary>
public class OnlineBuffer : MonoBehaviour {
	public static OnlineBuffer Instance;

	public UserData CurrentUserData = new UserData();
	public List<Hero> EventNPCList;
	public List<Hero> NPCTeam = new List<Hero>();
	public Dictionary<int, Item> ClothAtUnit = new Dictionary<int, Item>();

	public static System.Action OnChatUpdate;
	public static System.Action OnClanMembersUpdate;

	private static int lastServerTime;
	private static float receivedAt;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// The last server_time plus the game time passed since it came.
	/// </summary>
	public static int ServerTime {
		get { return lastServerTime + (int)(Time.time - receivedAt); }
		set {
			lastServerTime = value;
			receivedAt = Time.time;
		}
	}

	public int LastTaxTime {
		get { return CurrentUserData.last_tax_timestamp; }
	}

	public int LastQuestPointTime {
		get { return CurrentUserData.last_quest_points_timestamp; }
	}

	/// <summary>
	/// Takes the enemy team of the next battle and works out its heroes' health and attack.
	/// </summary>
	public void LoadNPCHeroes(List<Hero> heroes, bool isRaid) {
		NPCTeam = heroes;
		Player.Instance.UpdateHeroParameters(heroes);
	}

	/// <summary>
	/// Enemy team power against the player's, scaled to 1..5 (three times as strong or more is 5);
	/// 0 when there is no enemy team.
	/// </summary>
	public float GetDifficultyValue() {
		float enemy = 0;
		foreach (Hero hero in NPCTeam) {
			enemy += hero.AttackPower;
		}
		if (enemy <= 0) return 0;
		float own = Mathf.Max(1, CurrentUserData.GetTeamPower());
		return Mathf.Clamp(1 + enemy / own * 4f / 3f, 1, 5);
	}
}
