/*
 * Record of one raid fight: obscured ids and outcome fields, plus the attacker and defender users
 * and each side's hero list, which starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class RushFight {
  public ObscuredInt  ID;
  public ObscuredInt  attacker_id;
  public ObscuredInt  defender_id;
  public ObscuredInt  gold_stolen;
  public ObscuredInt  is_win;
  public ObscuredBool is_revenged;
  public ObscuredInt  percents_count;
  public ObscuredInt  rating_stolen;
  public ObscuredInt  stars_count;
  public ObscuredInt  timestamp;
	
  public RushUser Attacker;
  public RushUser Defender;
  public List<Hero> AttackerHeroes = new List<Hero>();
  public List<Hero> DefenderHeroes = new List<Hero>();
}
