/*
 * Plain data holder for a player's profile: obscured progress values, public data and a hero list.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ProfileInfo {
	public ObscuredInt exp;
	public ObscuredInt level;
	public ObscuredInt league_id;
	public ObscuredInt rank;
	public Player.PublicData data;
	
	public List<Hero> HeroesList = new List<Hero>();
}
