/// <summary>
/// A bonus on one stat, in percent.
/// </summary>
public class StatNode {
	public int ID;
	public int Value;

	public string ValueWithPercent {
		get { return "+" + Value + "%"; }
	}
}
