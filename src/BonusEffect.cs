using System.Collections.Generic;

/// <summary>
/// Stat bonuses a class gives.
/// </summary>
public class BonusEffect {
	public List<StatNode> Effects = new List<StatNode>();

	public int GetCount() {
		return Effects.Count;
	}

	public StatNode GetEffectAtIndex(int index) {
		return Effects[index];
	}
}
