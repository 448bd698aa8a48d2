using UnityEngine;

/// <summary>
/// Class icon template of the battle screen; its Image and position are copied to the profiles of
/// heroes of that basic class.
/// </summary>
public class BattleIcon : MonoBehaviour {
	public int BasicClass;
}
