/*
 * Runs the chat window's three tabs (general, country, clan), the message input and the language
 * flag. Each Enable*Chat sets the static CurrentChat, shows only that tab's list, swaps the tab
 * buttons and reloads the list. UpdateLists reloads only the current tab and also runs on every
 * OnlineBuffer chat update. EnterLine sends typed text to the feed matching CurrentChat unless the
 * user's chat ban is still running.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChatWindow : MonoBehaviour {
	public Button generalChatButton;
	public Button generalChatDisableButton;
	public Button clanChatButton;
	public Button clanChatDisableButton;
	public Button countryChatButton;
	public Button countryChatDisableButton;

	public ChatList clanList;
	public ChatList generalList;
	public ChatList localList;
	public InputField inputText;

	/// <summary>
	/// Static, so every ChatWindow and any other reader share one current tab.
	/// </summary>
	public static ChatType CurrentChat;

	string inputMessage = string.Empty;

	public UnityEngine.UI.Image LanguageFlag;
	public UnityEngine.UI.Image SupportIcon;

	public Sprite FacebookIcon;
	public Sprite VKIcon;

	private void Start() {
		// Paired with the removal in OnDestroy, so a destroyed window is not called on chat
		// updates.
		OnlineBuffer.OnChatUpdate += UpdateLists;
	}

	private void OnDestroy() {
		OnlineBuffer.OnChatUpdate -= UpdateLists;
	}

	private void Awake() {
	}

	private void OnEnable() {
		// Each time the window is enabled it opens on the country tab.
		EnableCountryChat();
		if (ChatController.Instance != null) {
			// Language 14 shows flag ID 2 and other languages use their own ID. IDs outside the
			// flag array leave the current sprite in place.
			var flag = ChatController.Instance.GetLanguageFlag(MainController.CurrentLanguage != 14 ? MainController.CurrentLanguage : 2);
			if (flag != null) {
				LanguageFlag.sprite = flag;
				LanguageFlag.SetNativeSize();
			}
		}
	}

	public void EnableGeneralChat() {
		CurrentChat = ChatType.General;
		generalList.gameObject.SetActive(true);
			clanList.gameObject.SetActive(false);
			localList.gameObject.SetActive(false);
			if (generalList != null) {
				generalList.ScrollToEnd();
			}
			ChangeChatButtonVisibility();
			UpdateLists();
			try {
				// Languages 1 and 2 get the VKIcon sprite, and every other language gets
				// FacebookIcon.
				if (MainController.CurrentLanguage == 1 || MainController.CurrentLanguage == 2) {
					if (SupportIcon != null) {
						SupportIcon.sprite = VKIcon;
						SupportIcon.SetNativeSize();
					}
				} else {
					if (SupportIcon != null) {
						SupportIcon.sprite = FacebookIcon;
						SupportIcon.SetNativeSize();
					}
				}
				
				
			} catch (Exception e) {
				LogController.Log(e.ToString(), LogController.LogType.Error);
			}
		}

	public void EnableCountryChat() {
		CurrentChat = ChatType.Locale;
		generalList.gameObject.SetActive(false);
		clanList.gameObject.SetActive(false);
		localList.gameObject.SetActive(true);
		if (localList != null) {
			localList.ScrollToEnd();
		}
		ChangeChatButtonVisibility();
		UpdateLists();
	}

	public void EnableClanChat() {
		CurrentChat = ChatType.Clan;
		generalList.gameObject.SetActive(false);
		clanList.gameObject.SetActive(true);
		localList.gameObject.SetActive(false);
		if (clanList != null) {
			clanList.ScrollToEnd();
		}
		ChangeChatButtonVisibility();
		UpdateLists();
	}

	/// <summary>
	/// Each tab has an active and a disabled button. The current tab shows its active button and
	/// the other two tabs show their disabled ones.
	/// </summary>
	private void ChangeChatButtonVisibility() {
		if (CurrentChat == ChatType.General) {
			generalChatButton.gameObject.SetActive(true);
			clanChatButton.gameObject.SetActive(false);
			countryChatButton.gameObject.SetActive(false);
			generalChatDisableButton.gameObject.SetActive(false);
			clanChatDisableButton.gameObject.SetActive(true);
			countryChatDisableButton.gameObject.SetActive(true);
		} else if (CurrentChat == ChatType.Locale) {
			generalChatButton.gameObject.SetActive(false);
			clanChatButton.gameObject.SetActive(false);
			countryChatButton.gameObject.SetActive(true);
			generalChatDisableButton.gameObject.SetActive(true);
			clanChatDisableButton.gameObject.SetActive(true);
			countryChatDisableButton.gameObject.SetActive(false);
		} else if (CurrentChat == ChatType.Clan) {
			generalChatButton.gameObject.SetActive(false);
			clanChatButton.gameObject.SetActive(true);
			countryChatButton.gameObject.SetActive(false);
			generalChatDisableButton.gameObject.SetActive(true);
			clanChatDisableButton.gameObject.SetActive(false);
			countryChatDisableButton.gameObject.SetActive(true);
		}
	}

	public void UpdateLists() {
		if (CurrentChat == ChatType.General) {
			generalList.UpdateMessageCount();
		} else if (CurrentChat == ChatType.Clan) {
			clanList.UpdateMessageCount();
		} else if (CurrentChat == ChatType.Locale) {
			localList.UpdateMessageCount();
		}
	}

	public void ChangeLine(string text) {

	}

	public void EnterLine(string text) {
		inputMessage = text;

		// Sending is allowed only once the ban timestamp is earlier than the server time;
		// otherwise a ban notice is shown. Empty input is ignored, and the field is cleared only
		// after a send.
		if (OnlineBuffer.Instance.CurrentUserData.ChatBanTimestamp < OnlineBuffer.ServerTime) {
		
			if (inputMessage != string.Empty) {
				if (CurrentChat == ChatType.General) {
					ServerController.Instance.GlobalChatSend(inputMessage);
				} else if (CurrentChat == ChatType.Locale) {
					ServerController.Instance.CountryChatSend(inputMessage);
				} else if (CurrentChat == ChatType.Clan) {
					ServerController.Instance.ClanChatSend(inputMessage);
				}
				inputText.text = string.Empty;
			}
		} else {
			Interface.Instance.ShowMessageWindow(1, TextController.Instance.getText("Label_UserBanned"));
		}
	}
}
