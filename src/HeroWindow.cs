/*
 * OnEnable fills the labels from Interface's selected hero each time the window opens, naming the
 * class through BalanceController and TextController.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain view of the hero Interface.OpenHeroWindow selected: name, level, stats and class.
/// </summary>
public class HeroWindow : MonoBehaviour {
	public Text NameLabel;
	public Text LevelLabel;
	public Text StrLabel;
	public Text AgLabel;
	public Text IntLabel;
	public Text SpeedLabel;
	public Text ClassLabel;

	void OnEnable() {
		Hero hero = Interface.Instance.SelectedHero;
		// With no hero selected, the labels keep what they showed last.
		if (hero != null) {
			NameLabel.text = hero.FullName;
			LevelLabel.text = hero.Level.ToString();
			StrLabel.text = hero.Strength.ToString();
			AgLabel.text = hero.Agility.ToString();
			IntLabel.text = hero.Intellect.ToString();
			SpeedLabel.text = hero.Speed.ToString();
			SubClass classInfo = BalanceController.Instance.getSubClass(hero.BasicClass, hero.HeroSubClass);
			// A hero with subclass 0 shows its basic name, and an advanced one its class name.
			ClassLabel.text = TextController.Instance.getText(hero.HeroSubClass == 0 ? classInfo.BasicName : classInfo.ClassName);
		}
	}
}
