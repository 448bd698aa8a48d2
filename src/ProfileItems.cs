using UnityEngine;

/// <summary>
/// The inventory window's list of the player's heroes (MiniProfile cards); the selected one is the
/// hero the items are for.
/// </summary>
public class ProfileItems : MemberList {
	public static ProfileItems Instance;
	public Vector3 Left = new Vector3(-200, 0, 0);
	public float CardOffset = 80;
	public int VisibleMembers = 5;

	void Awake() {
		Instance = this;
	}

	/// <summary>
	/// On the first opening the hero the window was opened for is selected here, as the lists were not
	/// set up yet when ManagePanel asked.
	/// </summary>
	void Start() {
		SetParametersHorizontal(Left, CardOffset, VisibleMembers);
		Load(Player.Instance.getHeroesCount());
		if (Interface.Instance.SelectedHero != null) {
			SetFirstHero(Interface.Instance.SelectedHero.ID);
		}
	}

	void OnEnable() {
		Load(Player.Instance.getHeroesCount());
	}

	public void SetFirstHero(int heroID) {
		ResetAll();
		foreach (ListMember card in CardList) {
			if (card.gameObject.activeSelf && card.GetComponent<MiniProfile>().HeroID == heroID) {
				SelectedMember = card.gameObject;
				card.Press();
			}
		}
	}
}
