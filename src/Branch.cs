using System.Collections.Generic;

/// <summary>
/// Class tree of one basic class; First holds the classes open to a hero not yet advanced.
/// </summary>
public class Branch {
	public int BasicClass;
	public List<int> First = new List<int>();

	/// <summary>
	/// The i-th class that follows subClass (0 for none yet); outOfId is set when there is none.
	/// </summary>
	public SubClass GetNextClass(int subClass, int i, out bool outOfId) {
		List<int> next = First;
		if (subClass != 0) {
			SubClass current = BalanceController.Instance.getSubClass(BasicClass, subClass);
			next = current != null ? current.Next : new List<int>();
		}
		outOfId = i < 0 || i >= next.Count;
		return outOfId ? null : BalanceController.Instance.getSubClass(BasicClass, next[i]);
	}
}
