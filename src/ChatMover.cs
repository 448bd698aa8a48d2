/*
 * Slides the chat panel in and out with a 0.1-second GoTween position tween. While the panel is
 * open outside battle, it asks the server for chat updates every 20 seconds. MoveChatObject
 * toggles the panel: opening records the current X, tweens to a target chosen from the screen
 * aspect in Start and refreshes the chat. Closing tweens back to the recorded X and runs HideChat
 * when the tween completes.
 */
using UnityEngine;

public class ChatMover : MonoBehaviour {
	private const float DELAY_TIME = 20;

	private const float AnimTime = 0.1f;

	public UnityEngine.UI.Button chatButton;
	public UnityEngine.UI.Button supportButton;
	public ChatWindow chatWindow;

	private bool isOpen;

	private float oldPostionX;

	private Vector3 MoveToPosition;

	private float lastUpdateTime;

	public static ChatMover Instance;

	public void Awake () {
		Instance = this;
	}
	
	public void MoveChatObject() {
		if (isOpen) {
			PlayAnimation(false);
			isOpen = false;
			supportButton.gameObject.SetActive(false);
		} else {
			UpdateChat();
			PlayAnimation(true);
			chatWindow.gameObject.SetActive(true);
			chatWindow.UpdateLists();
			isOpen = true;
			supportButton.gameObject.SetActive(true);
		}
	}

	void FixedUpdate() {
		if (isOpen && !MainController.InBattle) {
			// lastUpdateTime starts at 0, so the first timed poll waits until 20 seconds after
			// startup. Opening the chat polls at once without resetting the timer.
			if (Time.time - lastUpdateTime > DELAY_TIME) {
				lastUpdateTime = Time.time;
				UpdateChat();
			}
		}
	}

	private Vector3 Position5_3 = new Vector3(-50, 0, 0);
	private Vector3 Position16_9 = new Vector3(-51, 0, 0);
	private Vector3 Position16_10 = new Vector3(-59, 0, 0);

	private void Start() {
		float AspectRatio;
		if (Interface.IsWideScreen(out AspectRatio)) {
			// On a wide screen, a ratio above 1.7, such as 16:9 (about 1.78), uses -51 and lower
			// ratios use -50; other screens use -59.
			if (AspectRatio > 1.7f) {
				MoveToPosition = Position16_9;
			} else {
				MoveToPosition = Position5_3;
			}
		} else {
			MoveToPosition = Position16_10;
		}

		isOpen = false;
		HideChat(null);
	}

	private void UpdateChat() {
		ServerController.Instance.UpdateChat();
	}

	private void PlayAnimation(bool _isOpen) {
		Transform transform = gameObject.transform;
		Vector2 scale = new Vector2();
		float AspectRatio;
		if (Interface.IsWideScreen(out AspectRatio)) {
			scale = transform.localScale;
		} else {
			scale = new Vector3(1, 1, 1);
		}
		float posX;
		if (_isOpen) {
			// Saved only on open, so closing returns the panel to where it was before it opened.
			oldPostionX = transform.localPosition.x;
			posX = MoveToPosition.x;
			chatWindow.gameObject.SetActive(true);
		} else {
			posX = oldPostionX;
		}
		PositionTweenProperty prop = new PositionTweenProperty(new Vector3(posX, transform.localPosition.y, transform.localPosition.z), false, true);
		GoTweenConfig config = new GoTweenConfig();
		config.addTweenProperty(prop);
		if (!_isOpen) {
			config.onComplete(HideChat);
		}
		GoTween TWmoveScroll = new GoTween(transform, AnimTime, config);
		
		Go.addTween(TWmoveScroll);
	}

	/// <summary>
	/// Snaps back to the saved X without a tween or HideChat.
	/// </summary>
	public void FastHide() {
		if (isOpen) {
			isOpen = false;
			transform.localPosition = new Vector3(oldPostionX, transform.localPosition.y, transform.localPosition.z);
			supportButton.gameObject.SetActive(false);
		}
	}
	
	public void HideChat(AbstractGoTween tween = null) {
		// Moves the window one unit left and back, so its final position is unchanged.
		chatWindow.transform.position -= new Vector3(1, 0, 0);
		chatWindow.transform.position += new Vector3(1, 0, 0);
	}
}
