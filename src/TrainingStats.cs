/// <summary>
/// One exercise of the training window: its cost, the player level it needs and the stats it raises.
/// </summary>
public class TrainingStats {
	public int TrainingID;
	public string Name;
	public int Level;
	public int TrainingPoints;
	public int GoldPrice;
	public int CrystalPrice;
	public Stats StatList = new Stats();

	public class Stats {
		public int STR;
		public int AGIL;
		public int INT;
		public int SPEED;
	}
}
