/*
 * Parses the balance JSON once, when the component wakes, into static fields, instance fields and
 * private tables keyed by id, and exposes it through Instance. Each getter reads those tables
 * through Find, so an unknown id yields null instead of an exception, and every getter depends on
 * Load having run first. UpdateClanIncome combines the region table with ClanController's held
 * regions and level and writes the hourly totals back into ClanController.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Static game data read from Resources/balance.json in Awake. TaxesCooldown and QuestPointCooldown
/// come from that file, FreeTrainCount from the server's user data.
/// </summary>
public class BalanceController : MonoBehaviour {
	public static BalanceController Instance;

	public static int TaxesCooldown;
	public static int QuestPointCooldown;
	public static int FreeTrainCount;

	public int TaxPeriod;
	public int TaxMaxPeriods;
	public float HealthBase, HealthPerStrength, AttackPerPrimary, AttackPerLevel;

	public Dictionary<int, QuestGroup> QuestGroupList = new Dictionary<int, QuestGroup>();
	public List<BuildingPrice> BuildingPrices = new List<BuildingPrice>();
	public List<Tutorial> Tutorials = new List<Tutorial>();
	public Dictionary<int, ClanLevelInfo> ClanLevels = new Dictionary<int, ClanLevelInfo>();

	private Dictionary<int, BuildingInfo> buildings = new Dictionary<int, BuildingInfo>();
	private Dictionary<int, TrainingStats> trainings = new Dictionary<int, TrainingStats>();
	private Dictionary<int, SubClass> classes = new Dictionary<int, SubClass>();
	private Dictionary<int, BonusEffect> classBonuses = new Dictionary<int, BonusEffect>();
	private Dictionary<int, Branch> branches = new Dictionary<int, Branch>();
	private Dictionary<int, BasicStat> stats = new Dictionary<int, BasicStat>();
	private Dictionary<int, ClanWarRegion> regions = new Dictionary<int, ClanWarRegion>();
	private List<float> consumeEfficiency = new List<float>();
	private JSONNode sellPrice;

	void Awake() {
		Instance = this;
		// Instance is set before parsing, and the whole file is read in this one call; nothing
		// reloads it later.
		Load(JSONNode.Parse(Resources.Load<TextAsset>("balance").text));
	}

	private void Load(JSONNode data) {
		TaxesCooldown = data["taxes_cooldown"].AsInt;
		QuestPointCooldown = data["quest_point_cooldown"].AsInt;
		TaxPeriod = data["tax_period"].AsInt;
		TaxMaxPeriods = data["tax_max_periods"].AsInt;
		JSONNode hero = data["hero"];
		HealthBase = hero["health_base"].AsFloat;
		HealthPerStrength = hero["health_per_strength"].AsFloat;
		AttackPerPrimary = hero["attack_per_primary"].AsFloat;
		AttackPerLevel = hero["attack_per_level"].AsFloat;
		sellPrice = data["hero_sell_price"];

		// The tables are filled with indexer assignment, so a later entry with a repeated id
		// replaces the earlier one rather than throwing.
		foreach (JSONNode n in data["stats"].Children) {
			stats[n["id"].AsInt] = new BasicStat { ID = n["id"].AsInt, Name = n["name"] };
		}
		foreach (JSONNode n in data["branches"].Children) {
			Branch branch = new Branch { BasicClass = n["basic_class"].AsInt };
			foreach (JSONNode id in n["first"].Children) branch.First.Add(id.AsInt);
			// Branches are keyed by their basic class, not by an id of their own, so getBranch
			// takes a basic class.
			branches[branch.BasicClass] = branch;
		}
		foreach (JSONNode n in data["classes"].Children) {
			SubClass sc = new SubClass { ID = n["id"].AsInt, BasicClass = n["basic_class"].AsInt, ClassName = n["name"],
				BasicName = n["basic_name"], Price = n["price"].AsInt };
			foreach (JSONNode id in n["next"].Children) sc.Next.Add(id.AsInt);
			BonusEffect bonus = new BonusEffect();
			foreach (JSONNode b in n["bonus"].Children) bonus.Effects.Add(new StatNode { ID = b["stat_id"].AsInt, Value = b["value"].AsInt });
			classes[sc.ID] = sc;
			// The bonus is stored under the same id as its class, which is what lets GetClassBonus
			// pair a class id with its bonus.
			classBonuses[sc.ID] = bonus;
		}
		foreach (JSONNode n in data["buildings"].Children) {
			buildings[n["id"].AsInt] = new BuildingInfo { ID = n["id"].AsInt, Name = n["name"], GoldReward = n["gold_reward"].AsInt,
				CrystalReward = n["crystal_reward"].AsInt, TrainingPoints = n["training_points"].AsInt, DustReward = n["dust_reward"].AsInt,
				QuestPoints = n["quest_points"].AsInt, ExpReward = n["exp_reward"].AsInt };
		}
		foreach (JSONNode n in data["building_prices"].Children) {
			// Order matters here: BuildingInfo.GetPrice indexes this list by how many buildings
			// the current city already holds, so the first entry prices the first building.
			BuildingPrices.Add(new BuildingPrice { ConditionGold = n["gold"].AsInt, ConditionCrystal = n["crystal"].AsInt });
		}
		foreach (JSONNode n in data["trainings"].Children) {
			TrainingStats t = new TrainingStats { TrainingID = n["id"].AsInt, Name = n["name"], Level = n["level"].AsInt,
				TrainingPoints = n["points"].AsInt, GoldPrice = n["gold"].AsInt, CrystalPrice = n["crystals"].AsInt };
			t.StatList.STR = n["str"].AsInt;
			t.StatList.AGIL = n["agil"].AsInt;
			t.StatList.INT = n["int"].AsInt;
			t.StatList.SPEED = n["speed"].AsInt;
			trainings[t.TrainingID] = t;
		}
		// Entries are indexed by hero rarity in GetConsumeEfficiency, so their order in the file
		// is the rarity order.
		foreach (JSONNode n in data["consume_efficiency"].Children) consumeEfficiency.Add(n.AsFloat);
		foreach (JSONNode n in data["quest_groups"].Children) {
			QuestGroup group = new QuestGroup { ID = n["id"].AsInt, MaxReputation = n["max_reputation"].AsInt };
			foreach (JSONNode id in n["quests"].Children) group.Quests.Add(new Quest { ID = id.AsInt });
			QuestGroupList[group.ID] = group;
		}
		foreach (JSONNode n in data["clan_levels"].Children) {
			ClanLevels[n["level"].AsInt] = new ClanLevelInfo { level = n["level"].AsInt, tax_bonus_leader = n["tax_bonus_leader"].AsFloat,
				tax_bonus_coleader = n["tax_bonus_coleader"].AsFloat, tax_bonus_member = n["tax_bonus_member"].AsFloat };
		}
		foreach (JSONNode n in data["clan_war_regions"].Children) {
			ClanWarRegion region = new ClanWarRegion { ID = n["id"].AsInt };
			foreach (JSONNode b in n["bonus"].Children) {
				// Each region's bonuses are keyed by clan level, and UpdateClanIncome looks them
				// up with the clan's current level.
				region.Bonuses[b["level"].AsInt] = new RegionBonus { GoldMin = b["gold_min"].AsInt, CrystalMin = b["crystal_min"].AsInt };
			}
			regions[region.ID] = region;
		}
		foreach (JSONNode n in data["tutorial"].Children) {
			Tutorials.Add(new Tutorial { ID = n["ID"].AsInt, RewardGold = n["RewardGold"].AsInt, RewardGems = n["RewardGems"].AsInt,
				RewardMagicDust = n["RewardMagicDust"].AsInt, RewardExp = n["RewardExp"].AsInt });
		}
	}

	/// <summary>
	/// The class constraint lets a missing id return null; callers check for null or, like
	/// GetClassBonus, replace it.
	/// </summary>
	private static T Find<T>(Dictionary<int, T> table, int id) where T : class {
		T value;
		return table.TryGetValue(id, out value) ? value : null;
	}

	public BuildingInfo GetBuildingInfo(int id) {
		return Find(buildings, id);
	}

	public TrainingStats GetTrainingStats(int id) {
		return Find(trainings, id);
	}

	/// <summary>
	/// Class 0 (not advanced yet) gives the first class of the basic class, which carries the basic
	/// class name.
	/// </summary>
	public SubClass getSubClass(int basicClass, int classID) {
		// For class 0 the result is whichever class of that basic class the table yields first;
		// with no class of that basic class, null.
		if (classID == 0) {
			foreach (SubClass sc in classes.Values) {
				if (sc.BasicClass == basicClass) return sc;
			}
			return null;
		}
		SubClass found = Find(classes, classID);
		// An id that exists but belongs to another basic class also gives null, so a hero's
		// subclass must match its basic class.
		return found != null && found.BasicClass == basicClass ? found : null;
	}

	public Branch getBranch(int basicClass) {
		return Find(branches, basicClass);
	}

	public BonusEffect GetClassBonus(int classID) {
		// Never null: an unknown class id gives an empty bonus, whose GetCount is 0.
		return Find(classBonuses, classID) ?? new BonusEffect();
	}

	public BasicStat GetStat(int id) {
		return Find(stats, id);
	}

	public QuestGroup GetQuestGroup(int id) {
		return Find(QuestGroupList, id);
	}

	public ClanWarRegion GetClanWarRegion(int id) {
		return Find(regions, id);
	}

	/// <summary>
	/// Share of the consumed hero's primary stat that the target gains, by the consumed hero's rarity.
	/// </summary>
	public float GetConsumeEfficiency(Hero hero) {
		// Rarity past either end uses the nearest entry: with 3 entries, rarity 5 reads index 2
		// and rarity -1 reads index 0.
		int index = Mathf.Clamp(hero.RareLevel, 0, consumeEfficiency.Count - 1);
		return consumeEfficiency[index];
	}

	public int GetHeroSellPrice(Hero hero) {
		// Linear in level and rarity: with base 100, per_level 10 and per_rare 50, a level 3 hero
		// of rarity 2 sells for 100 + 30 + 100 = 230.
		return sellPrice["base"].AsInt + hero.Level * sellPrice["per_level"].AsInt + hero.RareLevel * sellPrice["per_rare"].AsInt;
	}

	/// <summary>
	/// Sums the income of every region the clan holds at the clan's level into ClanController.
	/// </summary>
	public void UpdateClanIncome() {
		ClanController clan = ClanController.Instance;
		// Both totals are zeroed first, so calling this again recomputes the income instead of
		// adding to the last result.
		clan.IncomeHourGold = 0;
		clan.IncomeHourCrystal = 0;
		foreach (ClanWarRegion held in clan.Regions) {
			ClanWarRegion region = GetClanWarRegion(held.ID);
			// A held region missing from the table, or without a bonus at the clan's level, adds
			// nothing to either total.
			RegionBonus bonus = region != null ? region.GetBonus(clan.Level) : null;
			if (bonus != null) {
				clan.IncomeHourGold += bonus.GoldMin;
				clan.IncomeHourCrystal += bonus.CrystalMin;
			}
		}
	}
}
