using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// What a won battle pays.
/// </summary>
public class Reward {
	public ObscuredInt Gold;
	public ObscuredInt Crystals;
	public ObscuredInt Exp;
}
