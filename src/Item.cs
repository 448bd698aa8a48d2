using System.Collections.Generic;

/// <summary>
/// An item of the inventory and the heroes that wear it.
/// </summary>
public class Item {
	public int itemID;
	public Dictionary<int, ItemOnHero> itemsOnHero = new Dictionary<int, ItemOnHero>();

	public class ItemOnHero {
		public int heroID;
	}
}
