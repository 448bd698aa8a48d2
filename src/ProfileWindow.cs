/*
 * Show fills the labels from a ProfileInfo, lists each hero's name and level on its own line, then
 * opens the window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Another player's profile as the server sent it.
/// </summary>
public class ProfileWindow : MonoBehaviour {
	public Text NameLabel;
	public Text LevelLabel;
	public Text GloryLabel;
	public Text HeroesLabel;

	public void Show(ProfileInfo info) {
		NameLabel.text = info.data.UserName;
		LevelLabel.text = info.level.ToString();
		GloryLabel.text = info.data.Glory.ToString();
		// The shared StringConcatenator builds the hero list; ClanWindow uses the same instance.
		StringConcatenator text = StringConcatenator.Instance;
		foreach (Hero hero in info.HeroesList) {
			text.Add(hero.FullName).Add(" ").Add(hero.Level.ToString()).Add("\n");
		}
		HeroesLabel.text = text.getString();
		gameObject.SetActive(true);
	}
}
