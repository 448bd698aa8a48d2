using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The VK profile: avatar, name and id of the signed-in VK user. Lives on an always-active object
/// and shows its Panel, the VK profile window that Interface.CloseVKProfile hides.
/// </summary>
public class VKWindow : MonoBehaviour {
	public static VKWindow Instance;

	public GameObject Panel;
	public Image Avatar;
	public Text NameLabel;
	public Text IDLabel;

	void Awake() {
		Instance = this;
	}

	public void Set(Sprite avatar, string name, string id) {
		Avatar.sprite = avatar;
		NameLabel.text = name;
		IDLabel.text = id;
		Panel.SetActive(true);
	}
}
