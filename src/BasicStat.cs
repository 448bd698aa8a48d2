/// <summary>
/// A hero stat with its text key.
/// </summary>
public class BasicStat {
	public int ID;
	public string Name;
}
