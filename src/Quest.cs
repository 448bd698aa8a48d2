/// <summary>
/// A quest of a quest group.
/// </summary>
public class Quest {
	public int ID;
}
