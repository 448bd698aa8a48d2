/*
 * StartFight keeps both teams and schedules Turn every second after a one-second delay. Turn lets
 * the team strike and then the enemies, refreshes every battle profile, hides those in
 * KickProfiles and calls Finish once either side has no living hero. Finish stops the schedule,
 * leaves the battle screen and sends ServerController the battle type, an ID and the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the fight: each second every living hero hits the first living enemy, twice as hard when its
/// agility beats the target's. When a side is down the map interface returns, a win shows the reward,
/// and the server is told the result.
/// </summary>
public class FightController : MonoBehaviour {
	public static FightController Instance;

	public List<BattleProfile> KickProfiles = new List<BattleProfile>();

	public GameObject DamageLabelPrefab;
	public Color DamageColor = Color.white;
	public Color CritColor = new Color(1f, 0.5f, 0f);

	public GameObject ResultPanel;
	public Text RewardGold;
	public Text RewardCrystal;

	private List<HeroAI> Team = new List<HeroAI>();
	private List<HeroAI> Enemies = new List<HeroAI>();

	void Awake() {
		Instance = this;
	}

	public void StartFight(List<HeroAI> team, List<HeroAI> enemies) {
		Team = team;
		Enemies = enemies;
		KickProfiles.Clear();
		ResultPanel.SetActive(false);
		// Without this cancel, a second StartFight would add another repeating Turn, and the fight
		// would run at double pace.
		CancelInvoke("Turn");
		InvokeRepeating("Turn", 1f, 1f);
	}

	private void Turn() {
		// The team strikes first, so an enemy it kills this turn does not hit back.
		Attack(Team, Enemies);
		Attack(Enemies, Team);
		foreach (BattleProfile profile in BattleInterface.Instance.Profiles) {
			profile.UpdateInfo();
		}
		foreach (BattleProfile profile in KickProfiles) {
			profile.gameObject.SetActive(false);
		}
		bool teamAlive = Team.Exists(hero => hero.IsAlive());
		// A team with no living hero, or an empty one, loses.
		if (!teamAlive || !Enemies.Exists(hero => hero.IsAlive())) {
			Finish(teamAlive);
		}
	}

	private void Attack(List<HeroAI> attackers, List<HeroAI> targets) {
		foreach (HeroAI hero in attackers) {
			// Every attacker hits the first living target in list order, so all of them focus on
			// it until it falls.
			HeroAI target = targets.Find(t => t.IsAlive());
			if (hero.IsAlive() && target != null) {
				bool crit = hero.GetHeroProfile().Agility > target.GetHeroProfile().Agility;
				// For example, agility 12 against 10 with AttackPower 30 deals 60, while equal
				// agility deals 30.
				float damage = hero.GetHeroProfile().AttackPower * (crit ? 2 : 1);
				target.TakeDamage(damage);
				ShowDamage(target, damage, crit);
			}
		}
	}

	private void ShowDamage(HeroAI target, float damage, bool crit) {
		BattleProfile profile = BattleInterface.Instance.Profiles.Find(p => p.CurrentHero == target);
		GameObject ob = Instantiate(DamageLabelPrefab);
		ob.transform.SetParent(BattleController.Instance.BattleScreen.transform);
		ob.transform.position = profile.transform.position;
		ob.SetActive(true);
		DamageLabel label = ob.GetComponent<DamageLabel>();
		// Rounding is for the label only; health drops by the unrounded damage.
		label.SetText(Mathf.RoundToInt(damage).ToString());
		label.SetColor(crit ? CritColor : DamageColor);
		label.currentType = crit ? MsgType.Crit : MsgType.Damage;
	}

	private void Finish(bool win) {
		CancelInvoke("Turn");
		BattleController.Instance.BattleScreen.SetActive(false);
		StaticContent.Instance.ShowInterface(true);
		MainController.InBattle = false;
		if (win) {
			RewardGold.text = "+" + MainController.BattleReward.Gold;
			RewardCrystal.text = "+" + MainController.BattleReward.Crystals;
			ResultPanel.SetActive(true);
		}
		// An event battle reports the event's DynamicID and any other battle the captured city's
		// ID; the type is sent as lowercase text such as "event".
		int id = MainController.CurrentBattle == BattleType.Event ? MainController.CurrentEvent.DynamicID : BattleController.Instance.CapturedCityID;
		LogController.Log("Battle finished, win: " + win, LogController.LogType.Info);
		ServerController.Instance.FinishBattle(MainController.CurrentBattle.ToString().ToLower(), id, win);
	}
}
