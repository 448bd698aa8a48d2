/*
 * Keeps the last awakened instance in a static field and puts a given text into its message label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationWindow : MonoBehaviour {
	public Text Message;

	public static ConfirmationWindow Instance;

	public void Awake () {
		ConfirmationWindow.Instance = this;
	}

	public void SetData (string MessageText) {
		Message.text = MessageText;
	}
}
