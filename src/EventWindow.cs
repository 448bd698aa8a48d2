/*
 * Shows the current game event taken from MainController, with its name, description, rewards and
 * a difficulty bar, redrawn on each enable and when the server reports a loaded event. Attack sets
 * the battle type and the event's reward and then enters battle.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class EventWindow : MonoBehaviour {
	public static EventWindow Instance;
	private float Difficulty;
	public SpriteBar DifficultyBar;
	private bool confirmed = false;
	public Text EventName;
	public TextMeshProUGUI EventDesc;
	public Text RewardGold;
	public Text RewardCrystal;
	public GameObject SiegeButton;
	public ImageSwitcher EventSwitcher;

	private GameEvent CurrentEvent;


	private void Awake () {
		if (Instance == null) {
			Instance = this;
		}
	}

	private void Start () {
		ServerController.OnEventLoaded += UpdateWindow;
	}

	private void OnDestroy () {
		ServerController.OnEventLoaded -= UpdateWindow;
	}

	public void OnEnable () {
		UpdateWindow ();
	}

	public void Attack () {
		LogController.Log ("Start Battle Event", LogController.LogType.Info);
		MainController.CurrentBattle = BattleType.Event;
		// Uses the event cached by UpdateWindow, so UpdateWindow must have found an event first.
		MainController.SetBattleReward (new Reward { Gold = CurrentEvent.GoldReward, Crystals = CurrentEvent.CrystalReward, Exp = 0 });
		Interface.Instance.ToBattle ();
	}

	public void Close () {
		Interface.Instance.CloseBattleEventWindow ();
	}

	public void UpdateWindow () {
		// Without a current event nothing is redrawn and the previous contents stay.
		if (MainController.CurrentEvent != null) {
			CurrentEvent = MainController.CurrentEvent;
			string EN = TextController.Instance.getText (CurrentEvent.EventName);
			EventName.text = EN.ToUpper ();
			TextController.Instance.SetText (EventDesc, TextController.Instance.getText (CurrentEvent.EventDesc), TextController.TextParams.ISMUSEO);
			RewardGold.text = string.Empty + CurrentEvent.GoldReward;
			RewardCrystal.text = string.Empty + CurrentEvent.CrystalReward;
			if (OnlineBuffer.Instance.EventNPCList != null) {
				OnlineBuffer.Instance.LoadNPCHeroes (OnlineBuffer.Instance.EventNPCList, false);
			}
			float diff = OnlineBuffer.Instance.GetDifficultyValue ();
			Difficulty = diff;
			// The difficulty is cut to an integer for the bar, so 2.7 shows as 2.
			DifficultyBar.SetProgress ((int)diff);
		}
	}
}
