/*
 * Holds a player's account state: currencies, progress, timestamps, rush and raid statistics, chat
 * flags and owned heroes, with most numbers obscured. GetTeamPower recomputes power from the
 * heroes rather than reading the TeamPower field.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserData {
  public ObscuredInt    id;
  public int						faction_id;
  public string         name;
  public ObscuredInt    gold;
  public ObscuredInt    gems;
  public ObscuredInt    magic_dust;
  public ObscuredInt    quest_points;
  public ObscuredInt    training_points;
  public ObscuredInt    island_id;
  public ObscuredInt    exp;
  public ObscuredInt    level;
  public ObscuredInt    trophies;
  public ObscuredInt    league_id;
  public ObscuredInt    tournament_timestamp;
  public ObscuredInt    clan_war_timestamp;
  public ObscuredInt    last_login_timestamp;
  public ObscuredInt    last_action_timestamp;
  public ObscuredInt    last_tax_timestamp;
  public ObscuredInt    last_event_timestamp;
  public ObscuredInt    last_quest_timestamp;
  public ObscuredInt    last_quest_points_timestamp;
	public ObscuredInt		last_clan_tax_timestamp;
	
  public ObscuredInt    register_timestamp;
	public ObscuredInt    maxTrainingPoints;
	public ObscuredInt    clanLeaveTimestamp;
	
  public ObscuredInt		lastWatchVideoTime;
	public ObscuredInt		wathVideoTimeDelay;
	public ObscuredInt		questPointsPurchasedToday;
	
	public ObscuredInt 		RushStatistic;
	public ObscuredInt 		SiegesWon;
	public ObscuredInt 		HeroesConsumed;
	
	public ObscuredInt 		RushWeek;

	public ObscuredInt TeamSlots, TeamPower, TeamLevel;
	
	public ObscuredInt		personalRaidTimestamp;
	public ObscuredInt		personalRaidPoints;
	public ObscuredInt 		clanRaidTimestamp;
	public ObscuredInt 		clanRaidPoints;
	public ObscuredInt RushAttackRating, RushDefendRating, RushShieldTime, RushCooldown, GoldStolenWeek, GoldStolenTotal, RushWins, RushLooses;
	public bool IsChatModerator;
	public bool ChatBan;
	public int ChatBanTimestamp;
	
	
	public List<Hero>     HeroesList = new List<Hero>();

  /// <summary>
  /// Assigns a new list instead of clearing the old one, so any other reference to the old list
  /// keeps its heroes.
  /// </summary>
  public void CleanHeroes() {
    HeroesList = new List<Hero>();
  }
  
  public int GetTeamPower() {
    // This local shadows the TeamPower field, so the field is neither read nor updated here.
    int TeamPower = 0;
    for(int i = 0; i< HeroesList.Count; i++) {
      // Each hero's AttackPower is rounded before it is added; for example, 10.4 and 10.4 give 20,
      // not the 21 that rounding 20.8 would give.
      TeamPower += Mathf.RoundToInt(HeroesList[i].AttackPower);
    }
    return TeamPower;
  }
}
