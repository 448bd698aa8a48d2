using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts a battle: the player's team against the loaded enemy team, on the battle screen. Remembers
/// the city a capture or riot battle is fought for.
/// </summary>
public class BattleController : MonoBehaviour {
	public static BattleController Instance;

	public GameObject BattleScreen;
	public int CapturedCityID;

	void Awake() {
		Instance = this;
	}

	public void SetCapturedCity(int id) {
		CapturedCityID = id;
	}

	public void StartBattle() {
		List<HeroAI> team = new List<HeroAI>();
		for (int i = 0; i < Player.Instance.getHeroesCount(); i++) {
			Hero hero = Player.Instance.getHeroAtIndex(i);
			if (hero.isChoosen) {
				team.Add(new HeroAI(hero));
			}
		}
		List<HeroAI> enemies = new List<HeroAI>();
		foreach (Hero hero in OnlineBuffer.Instance.NPCTeam) {
			enemies.Add(new HeroAI(hero));
		}
		LogController.Log("Battle: " + team.Count + " against " + enemies.Count, LogController.LogType.Info);
		BattleScreen.SetActive(true);
		BattleInterface.Instance.CreateProfiles(team, enemies);
		FightController.Instance.StartFight(team, enemies);
	}
}
