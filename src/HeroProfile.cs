using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture of a hero's class, with a frame for rare heroes; the class and training windows show it.
/// </summary>
public class HeroProfile : MonoBehaviour {
	public Image ClassImage;
	public GameObject RareFrame;

	public void SetScale(Vector3 scale) {
		transform.localScale = scale;
	}

	public void UpdateProfile(SubClass subClass, Enums.ProfileType type, bool rare) {
		Show(subClass.ID, rare);
	}

	/// <summary>
	/// A hero not advanced yet (subclass 0) shows its basic class.
	/// </summary>
	public void UpdateProfile(Hero hero, Enums.ProfileType type, bool rare) {
		Show(hero.HeroSubClass != 0 ? hero.HeroSubClass : hero.BasicClass, rare);
	}

	private void Show(int classID, bool rare) {
		ClassImage.sprite = Storage.Instance.GetClassIcon(classID);
		RareFrame.SetActive(rare);
	}
}
