/*
 * Public player stats kept as ObscuredInt, with a display name that can never be null or empty.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PublicUser {
  public ObscuredInt TeamPower;
	public ObscuredInt TeamLevel;
	public ObscuredInt FactionID;
	public ObscuredInt	Expirience;
	public ObscuredInt	Level;
	public ObscuredInt	Glory;
	public ObscuredInt	LeagueID;
	public ObscuredInt	UserID;
	string user_name = "Player";
	public string	UserName  {
		get{ return user_name; }
		set{
			// Null or empty input falls back to "Player", the same as the initial value.
			if(value != null && value.Length > 0)
				user_name = value;
			else
				user_name = "Player";
		}
	}
}
