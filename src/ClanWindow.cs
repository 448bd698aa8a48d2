using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The clan window: name, level, glory and members of the clan ClanController shows.
/// </summary>
public class ClanWindow : MonoBehaviour {
	public Text NameLabel;
	public Text LevelLabel;
	public Text GloryLabel;
	public Text MembersLabel;

	void OnEnable() {
		Clan clan = ClanController.Instance.GetShownClan();
		NameLabel.text = clan.Name;
		LevelLabel.text = clan.Level.ToString();
		GloryLabel.text = clan.Glory.ToString();
		StringConcatenator text = StringConcatenator.Instance;
		foreach (Player.PublicData member in clan.Members) {
			text.Add(member.UserName).Add(" ").Add(member.Level.ToString()).Add("\n");
		}
		MembersLabel.text = text.getString();
	}
}
