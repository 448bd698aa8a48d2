using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero card on the hero panel. A click opens ManagePanel's buttons for its hero; the buttons come
/// back here to change the team or open the hero's windows.
/// </summary>
public class HeroCard : MonoBehaviour {
	public Text NameLabel;
	public Text LevelLabel;
	public GameObject TeamMark;

	public Hero CurrentHero;

	public void SetHero(Hero hero) {
		CurrentHero = hero;
		NameLabel.text = hero.FullName;
		LevelLabel.text = hero.Level.ToString();
		TeamMark.SetActive((bool)hero.isChoosen);
	}

	/// <summary>
	/// The class button shows when the hero's branch offers a next class and its level has reached ten
	/// per advancement (10 for the first, 20 for the second); level 100 is the maximum.
	/// </summary>
	public void OnClick() {
		ManagePanel.ButtonState state = ManagePanel.ButtonState.NormalLevel;
		Branch branch = BalanceController.Instance.getBranch(CurrentHero.BasicClass);
		bool outOfId;
		int advancements = CurrentHero.HeroSubClass == 0 ? 0 : 1;
		if (branch != null && branch.GetNextClass(CurrentHero.HeroSubClass, 0, out outOfId) != null
			&& CurrentHero.Level >= 10 * (advancements + 1)) {
			state = ManagePanel.ButtonState.ClassLevel;
		} else if (CurrentHero.Level >= 100) {
			state = ManagePanel.ButtonState.MaxLevel;
		}
		ManagePanel.Instance.ShowButtons(state, this, (bool)CurrentHero.isChoosen);
	}

	public void FromTeam() {
		Player.Instance.RemoveFromTeam(CurrentHero);
	}

	public void ToTeam() {
		Player.Instance.AddToTeam(CurrentHero);
	}

	public void OpenHeroWindow() {
		Interface.Instance.OpenHeroWindow(CurrentHero);
	}

	public void OpenClassWindow() {
		Interface.Instance.SelectedHero = CurrentHero;
		Interface.Instance.OpenClassWindow();
	}

	public void OpenTraining() {
		Interface.Instance.SelectedHero = CurrentHero;
		Interface.Instance.OpenTrainingWindow();
	}

	public void OpenInventoryWindow() {
		Interface.Instance.SelectedHero = CurrentHero;
		Interface.Instance.OpenInventoryWindow();
	}
}
