using System.Collections.Generic;

/// <summary>
/// One advanced class of a basic class, with its price in crystals and the classes that follow it.
/// </summary>
public class SubClass {
	public int ID;
	public int BasicClass;
	public string ClassName;
	public string BasicName;
	public int Price;
	public List<int> Next = new List<int>();
}
