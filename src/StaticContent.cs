/*
 * Singleton holding the map canvas, main UI and main camera, so that ShowInterface can switch all
 * three on or off together.
 */
using UnityEngine;

public class StaticContent : MonoBehaviour {
	public static StaticContent Instance;
	public GameObject MapCanvas;
	public GameObject MainUI;
	public GameObject MainCamera;
	void Awake()
	{
		if (Instance == null)
			Instance = this;
	}  

	public void ShowInterface(bool value)
	{
		if (!value) {
			MapCanvas.SetActive (false);
			MainUI.SetActive (false);
			MainCamera.SetActive (false);
		
		} else {
			MainUI.SetActive (true);
			MapCanvas.SetActive (true);
			MainCamera.SetActive (true);
			// Binds the map canvas to the main camera again each time the interface is shown.
			MapCanvas.GetComponent<Canvas>().worldCamera = MainCamera.GetComponent<Camera>();
		}

	}
}
