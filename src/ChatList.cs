/*
 * Shows one chat feed from ChatController as a scrolling list of cards and routes clicks on a card
 * to profile, clan, invite, ban and accept/refuse actions. The feed is chosen by isGeneral first,
 * then isCountryChat, and otherwise the clan feed; UpdateMessageCount reads that feed's count and
 * reloads the list. A click closes the previously selected card's panel, then hit-tests the
 * pointer against named buttons, and opens the card's panel if none is hit. lastCard is the card
 * that the action methods work on.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ChatList : ChatMemberList {

	public bool isGeneral = true;
	public bool isCountryChat;

	/// <summary>
	/// Count used until UpdateMessageCount reads the real feed size in Start.
	/// </summary>
	private int messageCount = 5;

	private int visibleMessage = 6;

	private ChatCard lastCard;

	/// <summary>
	/// Layout of the vertical list: the first card sits at y 185, cards are 65 apart and 6 are
	/// visible.
	/// </summary>
	private Vector3 top = new Vector3(0, 185 ,0);
	private float off = 65;

	/// <summary>
	/// Object names checked under the pointer; the first name in this order that is hit wins.
	/// </summary>
	string[] activeButtons = new string[] { "Accept", "Profile", "Refuse", "ClanProfile", "Invite", "Ban" };

	/// <summary>
	/// Subscribes the selection handler before the first load, so clicks on freshly loaded cards
	/// are handled.
	/// </summary>
	private void Start() {
		OnSelect += OnMemberSelect;
		SetParametersVertical(top, off, visibleMessage);
		UpdateMessageCount();
	}

	public void UpdateMessageCount() {
		if (isGeneral) {
			messageCount = getGeneralChatMessageCount();
		} else if (isCountryChat) {
			messageCount = getCountryChatMessageCount();
		} else {
			messageCount = getClanChatMessageCount();
		}
		UpdateThisList();
	}

	/// <summary>
	/// The count getters return 0 while ChatController has no Instance.
	/// </summary>
	private int getGeneralChatMessageCount() {
		if (ChatController.Instance != null) {
			return ChatController.Instance.GetGlobalCount();
		}
		return 0;
	}

	private int getClanChatMessageCount() {
		if (ChatController.Instance != null) {
			return ChatController.Instance.GetClanCount();
		}
		return 0;
	}

	private int getCountryChatMessageCount() {
		if (ChatController.Instance != null) {
			return ChatController.Instance.GetCountryCount();
		}
		return 0;
	}

	private void OnEnable() {
		UpdateThisList();
	}

	private void UpdateThisList() {
		Load(messageCount);
	}

	/// <summary>
	/// Closes the open card panel before scrolling.
	/// </summary>
	public void OnScroll(Vector2 dir) {
		if (lastCard != null) {
			lastCard.CloseAdditionalPanel();
		}
		OnScroll(dir, messageCount);
	}

	public void OnMemberSelect(ListMember member) {
		ChatCard card = (ChatCard)member;
		if (lastCard != null && lastCard != card) {
			lastCard.CloseAdditionalPanel();
		}

		// Runs before the button check, so Accept, Refuse and the other actions target the clicked
		// card when it holds an invite, a request or a type-1 entry.
		CheckClickOnRequestPanel(card);
		
		if(!CheckClickAdditionalButtons()) {
			// Own messages get no panel unless they are invites. The ban controller is pointed at
			// the message author.
			if (card.CurrentMessage.userID != ServerController.UserID || card.IsInviteMessage()) {
				card.OpenAdditionalPanel();
				ChatBanController.Instance.IdTarget = card.CurrentMessage.userID;
			}
		}


		lastCard = card;
	}

	private void CheckClickOnRequestPanel(ChatCard card) {
		ChatMessage message;
		if (card.isGeneral) {
			message = ChatController.Instance.GetGlobalMessageAtIndex(card.Index);
		} else if (card.isCountryChat) {
			message = ChatController.Instance.GetCountryMessageAtIndex(card.Index);
		} else {
			message = ChatController.Instance.GetClanMessageAtIndex(card.Index);
		}
		// Makes invite, clan request and type-1 entries the target of the button actions.
		if (message.type == 2 || message.type == 1 || message.type == 3) {
			lastCard = card;
		}
	}

	private bool CheckClickAdditionalButtons() {
		int count = activeButtons.Length;
		for (int i = 0; i < count; i++) {
			if (isObjectSelected(activeButtons[i])) {
				ButtonClick(activeButtons[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Raycasts all UI under the current mouse position and matches results by GameObject name, so
	/// any object carrying one of these names counts as a hit.
	/// </summary>
	private bool isObjectSelected(string itemName) {
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
		pointerEventData.position = Input.mousePosition;
		List<RaycastResult> results = new List<RaycastResult>();

		EventSystem.current.RaycastAll(pointerEventData, results);
		foreach (RaycastResult rez in results) {
			if (rez.gameObject.name == itemName) {
				return true;
			}
		}
		return false;
	}

	private void ButtonClick(string name) {
		switch(name) {
			case "Accept": {
				AcceptRequest();
				break;
			}
			case "Profile": {
				GetUserProfile();
				break;
			}
			case "Refuse": {
				RefuseRequest();
				break;
			}
			case "ClanProfile": {
				GetClanProfile();
				break;
			}
			case "Invite": {
				InviteRequest();
				break;
			}
			case "Ban": {
				Interface.Instance.OpenChatBan();
				break;
			}
		}
	}

	public void GetUserProfile() {
		if (lastCard != null) {
			Player.Instance.OpenMemberProfile(lastCard.CurrentMessage.userID);
		}
	}

	/// <summary>
	/// clanID stays 0 for messages without clan data, so those are skipped.
	/// </summary>
	public void GetClanProfile() {
		if (lastCard != null) {
			if (lastCard.CurrentMessage.clanID > 0) {
				// ClanUpdate unsubscribes itself when it runs, so one request opens the clan
				// window once.
				OnlineBuffer.OnClanMembersUpdate += ClanUpdate;
				ServerController.Instance.GetClanMembers(lastCard.CurrentMessage.clanID);
			}
		}
	}
	
	private void ClanUpdate() {
		OnlineBuffer.OnClanMembersUpdate -= ClanUpdate;
		ClanController.Instance.SetVievMode(ClanViewType.Preview);
		Interface.Instance.OpenClanWindow();
	}

	/// <summary>
	/// A plain message does nothing. A request or an invite removes its card, drops the entry from
	/// ChatController, then notifies the server with its own ID.
	/// </summary>
	public void AcceptRequest() {
		if (lastCard != null) {
			ChatMessage message = lastCard.CurrentMessage;
			if (message is ClanRequest) {
				ClanRequest request = (ClanRequest)message;
				RemoveCard(lastCard.Index);
				ChatController.Instance.RemoveRequest(message);
				ServerController.Instance.ClanAcceptRequest(request.ID);
			}

			if (message is ClanInvite) {
				ClanInvite request = (ClanInvite)message;
				RemoveCard(lastCard.Index);
				ChatController.Instance.RemoveInvite(request);
				ServerController.Instance.ClanInviteAccept(request.ID);
			}
		}
	}

	/// <summary>
	/// Refusing a request also tells ClanController to decline the requesting user.
	/// </summary>
	public void RefuseRequest() {
		if (lastCard != null) {
			ChatMessage message = lastCard.CurrentMessage;
			int ID;
			if (message is ClanRequest) {
				ID = (message as ClanRequest).ID;
				ServerController.Instance.ClanDeclineRequest(ID);
				RemoveCard(lastCard.Index);
				ChatController.Instance.RemoveRequest(message);
				ClanController.Instance.DeclineUserRequest(message.userID);
			}

			if (message is ClanInvite) {
				ID = (message as ClanInvite).ID;
				ServerController.Instance.ClanInviteDecline(ID);
				RemoveCard(lastCard.Index);
				ChatController.Instance.RemoveInvite(message);
			}
		}
	}

	public void InviteRequest() {
		if (lastCard != null) {
			ChatMessage message = lastCard.CurrentMessage;
			ServerController.Instance.SendClanInvite(message.userID, "Invite to Clan " + ClanController.Instance.CurrentClan.Name);
		}
	}
}

/// <summary>
/// type is 0 for plain chat messages, 2 for invites and 3 for requests, as tagged by
/// ChatController; leadgueID defaults to 1.
/// </summary>
public class ChatMessage {
	public int		type;
	public int userID;
	public int clanID;
	public int ClanRank;
	public string ClanName;
	public string userName;
	public string message;
	public double sendTime;
	public int Glory;
	public int Level;
	public int leadgueID = 1;
}
