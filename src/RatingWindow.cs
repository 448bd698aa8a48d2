using UnityEngine;

/// <summary>
/// Rating screen; pressing a rating card shows its additional panel at that card.
/// </summary>
public class RatingWindow : MonoBehaviour {
	public static RatingWindow Instance;
	public GameObject AdditionalPanel;

	void Awake() {
		Instance = this;
	}

	public void additonalPanelActive(Transform card) {
		AdditionalPanel.transform.position = card.position;
		AdditionalPanel.SetActive(true);
	}
}
