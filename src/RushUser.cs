/*
 * Identity and clan details of a raid participant; the ids are obscured, while level and names
 * stay plain.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RushUser {
  public ObscuredInt		DynamicID;
  public ObscuredInt		BattleID;
  public ObscuredInt		UserID;
  public ObscuredInt		ClanID;
  public ObscuredInt		ClanRole;
  public int							Level;
  public string						UserName;
  public string						ClanName;
}
