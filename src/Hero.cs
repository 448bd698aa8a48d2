using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One hero of the player or of an enemy team. Health and AttackPower are worked out by
/// Player.UpdateHeroParameters; heroes sort strongest first.
/// </summary>
public class Hero : IComparable<Hero> {
	public int ID;
	public string Name;
	public int Level;
	public int RareLevel;
	public int BasicClass;
	public int HeroSubClass;
	public Enums.BasicType BasicType;
	public int Strength;
	public int Agility;
	public int Intellect;
	public int Speed;
	public int Health;
	public float AttackPower;
	public int PrimaryStatID;
	public ObscuredBool isChoosen;
	public ObscuredBool ConsumeUpgraded;

	public string FullName {
		get { return TextController.Instance.getText(Name); }
	}

	/// <summary>
	/// Stat IDs: 1 strength, 2 agility, 3 intellect, 4 speed; any other gives 0.
	/// </summary>
	public int GetParameter(int statID) {
		switch (statID) {
			case 1: return Strength;
			case 2: return Agility;
			case 3: return Intellect;
			case 4: return Speed;
		}
		return 0;
	}

	public int CompareTo(Hero other) {
		return other.AttackPower.CompareTo(AttackPower);
	}
}
