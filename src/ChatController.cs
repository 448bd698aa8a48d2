/*
 * Keeps the game's three chat feeds (general, country and clan) as sorted lists that the chat UI
 * reads by count and index. Server JSON batches come in through the Update*Message methods. These
 * build ChatMessage objects, skip any whose timestamp is already stored in that feed's dictionary,
 * append the rest and re-sort by send time. Clan invites and join requests are merged into the
 * clan list and deduplicated by their ID instead of by timestamp. Removing an invite or a request
 * also records its send time in a read list that IsReaded checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class ChatController : MonoBehaviour {
	/// <summary>
	/// Set only by the first instance to run Awake; later instances leave it pointing at the first.
	/// </summary>
	public static ChatController Instance;
	private const int MAX_CLAN_NAME_SIMBOL = 25;

	public Sprite ClanIcon;

	private List<ChatMessage>	  _generalChatList	= new List<ChatMessage>();
	private List<ChatMessage>	  _clanChatList		= new List<ChatMessage>();
	private List<ChatMessage>	  _countryChatList	= new List<ChatMessage>();

	/// <summary>
	/// Each dictionary is a per-feed index keyed by timestamp that mirrors the matching list, so
	/// feeding the same server batch twice adds nothing. Two messages that share a timestamp
	/// collapse to the first one seen.
	/// </summary>
	private Dictionary<double, ChatMessage> generalChatHash	= new Dictionary<double, ChatMessage>();
	private Dictionary<double, ChatMessage> clanChatHash	= new Dictionary<double, ChatMessage>();
	private Dictionary<double, ChatMessage> countryChatHash	= new Dictionary<double, ChatMessage>();

	MessageComparer ChatComparer = new MessageComparer();


	/// <summary>
	/// Holds the send times of invites and requests removed through RemoveInvite or RemoveRequest;
	/// IsReaded compares against it.
	/// </summary>
	private List<double> AlreadyReaded = new List<double>();

	public Sprite[] FlagIcons = new Sprite[15];

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
	}

	/// <summary>
	/// Flag IDs are 1-based. ID 1 returns FlagIcons[0] and ID 15 returns FlagIcons[14], while 0 or
	/// 16 return null with the default 15-slot array.
	/// </summary>
	public Sprite GetLanguageFlag(int ID) {
		if (ID >= 1 && ID <= FlagIcons.Length) {
			int index = ID - 1;
			return FlagIcons[index];
		}
		return null;
	}

	public bool IsReaded(ChatMessage m) {
		if (AlreadyReaded.Contains(m.sendTime)) {
			return true;
		}
		return false;
	}
	#region public methods

	public int GetGlobalCount() {
		return _generalChatList.Count;
	}

	public int GetClanCount() {
		return _clanChatList.Count;
	}

	public int GetCountryCount() {
		return _countryChatList.Count;
	}

	/// <summary>
	/// The index getters return null for out-of-range indices instead of throwing, so callers must
	/// handle null.
	/// </summary>
	public ChatMessage GetGlobalMessageAtIndex(int index) {
		if (index >= 0 && index < _generalChatList.Count) {
			return _generalChatList[index];
		}
		return null;
	}

	public ChatMessage GetClanMessageAtIndex(int index) {
		if (index >= 0 && index < _clanChatList.Count) {
			return _clanChatList[index];
		}
		return null;
	}

	public ChatMessage GetCountryMessageAtIndex(int index) {
		if (index >= 0 && index < _countryChatList.Count) {
			return _countryChatList[index];
		}
		return null;
	}


	/// <summary>
	/// Clan messages keep the full clan name, unlike the general and country feeds, which shorten
	/// long names. The list is re-sorted once after the whole batch, oldest first.
	/// </summary>
	public void UpdateClanMessage(JSONNode messages) {
		int count = messages.Count;
		ChatMessage message;
		JSONNode m, user, clanModel;
		for (int i = 0; i < count; i++) {
			m = messages[i];
			double sendTime = m["timestamp"].AsDouble;
			if (!clanChatHash.ContainsKey(sendTime)) {
				message = new ChatMessage();
				message.sendTime = sendTime;
				clanModel = m["clan_model"];
				user = m["user_model"];
				if (clanModel != null) {
					message.ClanName	= (string)clanModel["name"];
					message.clanID		= clanModel["id"].AsInt;
					message.ClanRank	= clanModel["role"].AsInt;
				}
				message.leadgueID = user["league_id"].AsInt; 
				message.userName	= (string)user["name"];
				message.userID		= user["id"].AsInt;
				message.message		= (string)m["message"];
				_clanChatList.Add(message);
				clanChatHash.Add(sendTime, message);
			}
		}
		_clanChatList.Sort(ChatComparer);
	}

	/// <summary>
	/// A request whose ID matches an existing type-3 entry is skipped. New requests are tagged type
	/// 3 and appended, and the list is then sorted by send time.
	/// </summary>
	public void UpdateClanRequest(List<ClanRequest> list) {
		int count = list.Count;
		int chatCount = _clanChatList.Count;
		ChatMessage message;
		bool isAdd = true;
		for (int i = 0; i < count; i++) {
			isAdd = true;
			for (int j = 0; j < chatCount; j++) {
				// The type check comes before the cast, so only entries tagged as requests are
				// compared by ID.
				if (_clanChatList[j].type == 3 && (_clanChatList[j] as ClanRequest).ID == list[i].ID) {
					isAdd = false;
					break;
				}
			}

			if (isAdd) {
				message = list[i];
				message.type = 3;
				_clanChatList.Add(message);
			}
		}
		_clanChatList.Sort(ChatComparer);
	}

	/// <summary>
	/// Mirrors UpdateClanRequest for invites, which are tagged type 2 and matched against existing
	/// type-2 entries.
	/// </summary>
	public void UpdateClanInvite(List<ClanInvite> list) {
		int count = list.Count;
		int chatCount = _clanChatList.Count;
		ChatMessage message;
		bool isAdd = true;
		for (int i = 0; i < count; i++) {
			isAdd = true;
			for (int j = 0; j < chatCount; j++) {
				if (_clanChatList[j].type == 2 && (_clanChatList[j] as ClanInvite).ID == list[i].ID) {
					isAdd = false;
					break;
				}
			}

			if (isAdd) {
				message = list[i];
				message.type = 2;
				_clanChatList.Add(message);
			}
		}
		_clanChatList.Sort(ChatComparer);
	}

	public void UpdateGlobalMessage(JSONNode messages) {
		int count = messages.Count;
		ChatMessage message;
		JSONNode m, user, clanModel;

		for (int i = 0; i < count; i++) {
			m = messages[i];
			double sendTime = m["timestamp"].AsDouble;
			if (!generalChatHash.ContainsKey(sendTime)) {
				user		= m["user_model"];
				clanModel	= m["clan_model"];
				message		= new ChatMessage();
				message.leadgueID = user["league_id"].AsInt;
				message.userName	= (string)user["name"];
				message.userID		= user["id"].AsInt;
				message.sendTime	= sendTime;
				if (clanModel != null) {
					if (clanModel["name"] != null) {
						message.ClanName = (string)clanModel["name"];
						// Names longer than 25 characters are cut to their first 15 plus "...", so
						// a 30-character name becomes 18 characters.
						if (message.ClanName.Length > MAX_CLAN_NAME_SIMBOL) {
							message.ClanName = message.ClanName.Remove(15) + "...";
						}
					}
					if (clanModel["id"] != null) {
						message.clanID	 = clanModel["id"].AsInt;
					}
					if (clanModel["role"] != null) {
						message.ClanRank = clanModel["role"].AsInt;
					}
				}
				message.message = (string)m["message"];
				_generalChatList.Add(message);
				generalChatHash.Add(sendTime, message);
			}
		}
		_generalChatList.Sort(ChatComparer);
	}

	/// <summary>
	/// Uses the same parsing and name shortening as UpdateGlobalMessage, but writes to the country
	/// feed.
	/// </summary>
	public void UpdateCountryMessage(JSONNode messages) {
		int count = messages.Count;
		ChatMessage message;
		JSONNode m, user, clanModel;
	
		for (int i = 0; i < count; i++) {
			m = messages[i];
			double sendTime = m["timestamp"].AsDouble;
			if (!countryChatHash.ContainsKey(sendTime)) {
				user		= m["user_model"];
				clanModel	= m["clan_model"];
				message		= new ChatMessage();
				message.leadgueID = user["league_id"].AsInt;
				message.userName	= (string)user["name"];
				message.userID		= user["id"].AsInt;
				message.sendTime	= sendTime;
				if (clanModel != null) {
					if (clanModel["name"] != null) {
						message.ClanName = (string)clanModel["name"];
						if (message.ClanName.Length > MAX_CLAN_NAME_SIMBOL) {
							message.ClanName = message.ClanName.Remove(15) + "...";
						}
					}
					if (clanModel["id"] != null) {
						message.clanID	 = clanModel["id"].AsInt;
					}
					if (clanModel["role"] != null) {
						message.ClanRank = clanModel["role"].AsInt;
					}
				}
				message.message = (string)m["message"];
				_countryChatList.Add(message);
				countryChatHash.Add(sendTime, message);
			}
		}
		_countryChatList.Sort(ChatComparer);
	}

	/// <summary>
	/// Hides the shared additional panel and reparents it under ChatAdditionalSystem before the
	/// entry leaves the clan list. The entry's send time goes into AlreadyReaded.
	/// </summary>
	public void RemoveInvite(ChatMessage message) {
		int index = _clanChatList.IndexOf(message);
		ChatAdditionalSystem.Instance.panel.gameObject.SetActive(false);
		ChatAdditionalSystem.Instance.panel.transform.parent = ChatAdditionalSystem.Instance.transform;
		AlreadyReaded.Add(message.sendTime);
		_clanChatList.RemoveAt(index);
	}

	public void RemoveRequest(ChatMessage message) {
		int index = _clanChatList.IndexOf(message);
		ChatAdditionalSystem.Instance.panel.gameObject.SetActive(false);
		ChatAdditionalSystem.Instance.panel.transform.parent = ChatAdditionalSystem.Instance.transform;
		AlreadyReaded.Add(message.sendTime);
		_clanChatList.RemoveAt(index);
	}

	/// <summary>
	/// Players whose localization is "RU" or "UA" get one support page, and all others get the
	/// other.
	/// </summary>
	public void openSupport() {
		if (ServerController.Instance.CurrentLocalization == "RU" || ServerController.Instance.CurrentLocalization == "UA") {
			Application.OpenURL("https://community-ru.example/support");
		} else {
			Application.OpenURL("https://community.example/support");
		}
	}

	/// <summary>
	/// Emptying both the list and its timestamp index lets the next server update refill the
	/// country feed from scratch, and that update is requested right away.
	/// </summary>
	public void clearCountryChat() {
		_countryChatList.Clear();
		countryChatHash.Clear();
		ServerController.Instance.UpdateChat();
	}
	#endregion
}

/// <summary>
/// Orders by ascending send time: the oldest message is first.
/// </summary>
public class MessageComparer : IComparer<ChatMessage> {
	/// <summary>
	/// Equal send times compare as 0. List.Sort is not stable, so such entries may swap order after
	/// a re-sort.
	/// </summary>
	public int Compare(ChatMessage m1, ChatMessage m2) {
		if (m1.sendTime > m2.sendTime) {
			return 1;
		}
		else if (m1.sendTime < m2.sendTime) {
			return -1;
		}
		return 0;
	}
}
