using System.Collections.Generic;

/// <summary>
/// A map event: a battle or a trader, with its rewards or exchange limit.
/// </summary>
public class GameEvent {
	public int DynamicID;
	public TypeOfEvent Type;
	public string EventName;
	public string EventDesc;
	public int GoldReward;
	public int CrystalReward;
	public int ExchangeLimit;
	public bool Performed;
	public List<Hero> NPCList = new List<Hero>();

	public TypeOfEvent GetEventType() {
		return Type;
	}
}
