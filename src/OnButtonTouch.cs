using UnityEngine;
using UnityEngine.EventSystems;

public class OnButtonTouch : MonoBehaviour {
	PointerEventData pointer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Writes a fixed message to the Unity log and does nothing else.
	/// </summary>
	public void OnPointerDown()
	{
		Debug.Log ("Pressed down skill");
	}
}
