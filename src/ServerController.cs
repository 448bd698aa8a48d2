/*
 * Sends game actions to the server as GET requests and applies each reply to the shared state of
 * the other singletons. A request method turns its name and value pairs into a query string, and
 * the Send coroutine waits for the reply and parses it. Apply then reads each section into its
 * owner: user data and heroes into OnlineBuffer, cities and events into WorldController, and clan,
 * war and chat data into their controllers. Existing objects are updated where they can be. Only
 * after all sections are read does it raise the static events for the sections that came and show
 * a sent profile. It checks the error section last, and an optional callback runs only when there
 * is no error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Talks to the game server: each action is one GET request, and every reply is applied by Apply,
/// section by section, before the events of what changed are raised.
/// </summary>
public class ServerController : MonoBehaviour {
	/// <summary>
	/// Set in Awake, and other code such as TutorialController reaches the requests through it, so
	/// it stays null until this component has awoken.
	/// </summary>
	public static ServerController Instance;
	/// <summary>
	/// Server address, ending with a slash; the host sets it.
	/// </summary>
	public static string ServerURL = "http://127.0.0.1:8085/";
	/// <summary>
	/// Copied from the user section's id each time ReadUser runs, and 0 until the first user
	/// section arrives.
	/// </summary>
	public static int UserID;

	public bool VKUser;
	/// <summary>
	/// Replaced only when a user section carries localization, so otherwise it keeps its last
	/// value, which is EN at start.
	/// </summary>
	public string CurrentLocalization = "EN";

	/// <summary>
	/// Raised by Apply after every section is read: OnMapUpdated and OnBuildingUpdate for a cities
	/// section, OnEventLoaded for events, OnEventFinish when an event turned performed, and
	/// OnTaskUpdate for tax. Subscribers therefore see the data already updated.
	/// </summary>
	public static Action OnBuildingUpdate;
	public static Action OnEventFinish;
	public static Action OnEventLoaded;
	public static Action OnMapUpdated;
	public static Action OnTaskUpdate;

	void Awake() {
		Instance = this;
	}

	#region requests
	/// <summary>
	/// Booleans are sent as 1 or 0 because Request turns every value into text with ToString, which
	/// would give True or False.
	/// </summary>
	public void LoginGameService() { Request("login", null, "vk_user", VKUser ? 1 : 0); }
	public void UpdateChat() { Request("chat", null); }
	public void GlobalChatSend(string text) { Request("chat_send", null, "channel", "general", "text", text); }
	public void CountryChatSend(string text) { Request("chat_send", null, "channel", "country", "text", text); }
	public void ClanChatSend(string text) { Request("chat_send", null, "channel", "clan", "text", text); }
	public void SendLog(int level, string message, bool withUserData) { Request("log", null, "level", level, "message", message); }
	public void ClassUp(int heroID, int classID) { Request("class_up", null, "hero_id", heroID, "class_id", classID); }
	public void CollectTaxes() { Request("taxes_collect", null); }
	public void GetServerTax() { Request("taxes", null); }
	public void CreateBuilding(int userCityID, int buildingID) { Request("building_create", null, "user_city_id", userCityID, "building_id", buildingID); }
	public void GetClanMembers(int clanID) { Request("clan_members", null, "clan_id", clanID); }
	public void SendClanInvite(int userID, string text) { Request("clan_invite", null, "user_id", userID, "text", text); }
	public void ClanAcceptRequest(int id) { Request("clan_request", null, "id", id, "accept", 1); }
	public void ClanDeclineRequest(int id) { Request("clan_request", null, "id", id, "accept", 0); }
	public void ClanInviteAccept(int id) { Request("clan_invite_answer", null, "id", id, "accept", 1); }
	public void ClanInviteDecline(int id) { Request("clan_invite_answer", null, "id", id, "accept", 0); }
	public void SellHero(int heroID) { Request("hero_sell", null, "hero_id", heroID); }
	public void UseHero(int heroID, int targetID) { Request("hero_use", null, "hero_id", heroID, "target_id", targetID); }
	/// <summary>
	/// Both directions use the exchange action and differ only in the parameter name, gold or
	/// crystals, that carries the amount.
	/// </summary>
	public void ExchangeGoldToCrystals(int eventID, int gold) { Request("exchange", null, "event_id", eventID, "gold", gold); }
	public void ExchangeCrystalsToGold(int eventID, int crystals) { Request("exchange", null, "event_id", eventID, "crystals", crystals); }
	public void CollectClanTax() { Request("clan_tax", null); }
	public void SearchClanWar() { Request("clan_war_search", null); }
	public void UpdateClanWar() { Request("clan_war", null); }
	public void FinishBattle(string type, int id, bool win) { Request("battle_finish", null, "type", type, "id", id, "win", win ? 1 : 0); }
	public void TrainHero(int heroID, int trainingID) { Request("hero_train", null, "hero_id", heroID, "training_id", trainingID); }
	public void SetHeroTeam(int heroID, bool inTeam) { Request("hero_team", null, "hero_id", heroID, "in_team", inTeam ? 1 : 0); }
	public void GetUserProfile(int userID) { Request("profile", null, "user_id", userID); }
	public void BanChatUser(int userID) { Request("chat_ban", null, "user_id", userID); }
	public void FinishTutorialStep(int step) { Request("tutorial", null, "step", step); }
	public void EndAdditionalTutor(int type) { Request("tutor_end", null, "type", type); }

	/// <summary>
	/// The battle starts only once the server has taken the occupation price.
	/// </summary>
	public void StartCityCapture(int cityID, int statSum) {
		// The closure captures cityID and runs in Send after Apply has read the reply, so
		// StartCityBattle uses the city's reward and NPC list as updated by that reply.
		Request("city_capture", () => StartCityBattle(cityID, BattleType.City), "city_id", cityID, "stat_sum", statSum);
	}

	public void StartRiotEvent(int cityID) {
		Request("city_riot", () => StartCityBattle(cityID, BattleType.Riot), "city_id", cityID);
	}

	/// <summary>
	/// cityID must be in WorldController's list, since GetCity returns null otherwise.
	/// Interface.ToBattle is called only after the battle type, captured city, reward and NPC team
	/// are all set.
	/// </summary>
	private void StartCityBattle(int cityID, BattleType type) {
		City city = WorldController.Instance.GetCity(cityID);
		MainController.CurrentBattle = type;
		BattleController.Instance.SetCapturedCity(cityID);
		// The city's int rewards convert implicitly to the ObscuredInt fields of Reward.
		MainController.SetBattleReward(new Reward { Gold = city.RewardGold, Crystals = city.RewardCrystals, Exp = city.RewardXP });
		OnlineBuffer.Instance.LoadNPCHeroes(city.NPCList, false);
		Interface.Instance.ToBattle();
	}
	#endregion

	/// <summary>
	/// Encodes the UTF-8 bytes as Base64, which EasyDecrypt reverses. For example, "ab" gives
	/// "YWI=".
	/// </summary>
	public string EasyCrypt(string text) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// Convert.FromBase64String throws FormatException on text that is not valid Base64.
	/// </summary>
	public string EasyDecrypt(string text) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(text));
	}

	/// <summary>
	/// Arguments come in name, value pairs. onSuccess runs after a reply without an error.
	/// </summary>
	private void Request(string action, Action onSuccess, params object[] args) {
		// The URL is ServerURL, then the action, then a question mark and the pairs. For example,
		// ("hero_team", null, "hero_id", 5, "in_team", 1) appends hero_team?hero_id=5&in_team=1.
		StringBuilder url = new StringBuilder(ServerURL).Append(action).Append('?');
		// The test i + 1 < args.Length drops a trailing name that has no value. With no args the
		// URL ends in a bare question mark.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (i > 0) url.Append('&');
			// Names are appended as they are, but values are escaped so that chat text such as "a
			// b&c" becomes a+b%26c and cannot split the query. Every value must be non-null
			// because ToString is called on it.
			url.Append(args[i]).Append('=').Append(WWW.EscapeURL(args[i + 1].ToString()));
		}
		// The request runs as a coroutine of this component, so deactivating its GameObject or
		// destroying it stops the pending reply from being applied.
		StartCoroutine(Send(url.ToString(), onSuccess));
	}

	/// <summary>
	/// A transport error is only logged, and neither Apply nor onSuccess runs. Otherwise the parsed
	/// reply is applied, and onSuccess runs only when Apply returns true.
	/// </summary>
	private IEnumerator Send(string url, Action onSuccess) {
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			LogController.Log("Request failed: " + url + " " + www.error, LogController.LogType.Error);
		} else if (Apply(JSONNode.Parse(www.text)) && onSuccess != null) {
			onSuccess();
		}
	}

	/// <summary>
	/// Applies every section of a reply; objects the windows hold are updated in place. Returns false
	/// when the reply carries an error, which message window 1 shows.
	/// </summary>
	public bool Apply(JSONNode reply) {
		// Taken before any section is read, so handlers of the events raised below already see the
		// new server time.
		OnlineBuffer.ServerTime = reply["server_time"].AsInt;
		// Set by either the user or the heroes section, so OnProfileChanged fires once even when
		// both came.
		bool profileChanged = false;
		JSONNode node = reply["user"];
		// A section missing from the reply is skipped and its data is left as it was, so a reply
		// can carry only some sections.
		if (node != null) {
			ReadUser(node);
			profileChanged = true;
		}
		node = reply["heroes"];
		if (node != null) {
			ReadHeroes(node, OnlineBuffer.Instance.CurrentUserData.HeroesList);
			// Runs after the list is refilled, so it works on the values just read.
			Player.Instance.UpdateHeroParameters();
			profileChanged = true;
		}
		node = reply["items"];
		if (node != null) ReadItems(node);
		node = reply["cities"];
		if (node != null) ReadCities(node);
		bool eventFinished = false;
		node = reply["events"];
		if (node != null) eventFinished = ReadEvents(node);
		node = reply["clan"];
		if (node != null) ReadClan(node);
		node = reply["clan_preview"];
		// Passing null builds a new Clan for each preview, unlike the own clan, which reuses
		// CurrentClan.
		if (node != null) ClanController.Instance.PreviewClan = ReadClanModel(node, null);
		node = reply["clan_war"];
		if (node != null) ReadClanWar(node);
		node = reply["chat"];
		if (node != null) ReadChat(node);
		node = reply["tax"];
		if (node != null) MainController.CurrentTaxesAmount = node.AsInt;
		node = reply["profile"];
		// The profile is read here but shown only after the events below are raised.
		ProfileInfo profile = node != null ? ReadProfile(node) : null;

		// Events are raised only after every section has been read, so no handler sees a
		// half-applied reply.
		if (profileChanged) Raise(MainController.OnProfileChanged);
		if (reply["cities"] != null) {
			Raise(OnMapUpdated);
			Raise(OnBuildingUpdate);
		}
		if (reply["events"] != null) Raise(OnEventLoaded);
		if (eventFinished) Raise(OnEventFinish);
		if (reply["tax"] != null) Raise(OnTaskUpdate);
		if (reply["chat"] != null) Raise(OnlineBuffer.OnChatUpdate);
		if (reply["clan_preview"] != null) Raise(OnlineBuffer.OnClanMembersUpdate);
		// Clan data and clan war data raise the same event, and it fires once even when both
		// sections came.
		if (reply["clan"] != null || reply["clan_war"] != null) Raise(ClanWarController.OnDataUpdate);
		if (profile != null) Interface.Instance.ProfileScreen.GetComponent<ProfileWindow>().Show(profile);
		// The error is checked last, so the data and events of an error reply are still applied.
		// Only the false result, which stops onSuccess, and the message window mark the failure.
		node = reply["error"];
		if (node != null) {
			// The node becomes its text through SimpleJSON's implicit string conversion. Because
			// getText returns the key itself when it is unknown, such an error shows its raw key.
			Interface.Instance.ShowMessageWindow(1, TextController.Instance.getText(node));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Skips an event that has no subscribers instead of invoking null.
	/// </summary>
	private static void Raise(Action handler) {
		if (handler != null) handler();
	}

	/// <summary>
	/// UserData fields are filled by their names; the rest of the section feeds the controllers.
	/// </summary>
	private void ReadUser(JSONNode node) {
		// Each public field of UserData whose name is a key of the section is set by reflection,
		// and fields whose keys are absent stay unchanged. Only fields of type ObscuredInt, int,
		// bool and string are written, so a field of any other type keeps its value even when
		// sent.
		UserData data = OnlineBuffer.Instance.CurrentUserData;
		foreach (FieldInfo field in typeof(UserData).GetFields()) {
			JSONNode value = node[field.Name];
			if (value == null) continue;
			// The value is boxed as ObscuredInt because FieldInfo.SetValue applies no implicit
			// conversions and rejects a boxed int for this field type.
			if (field.FieldType == typeof(ObscuredInt)) field.SetValue(data, (ObscuredInt)value.AsInt);
			else if (field.FieldType == typeof(int)) field.SetValue(data, value.AsInt);
			else if (field.FieldType == typeof(bool)) field.SetValue(data, value.AsBool);
			else if (field.FieldType == typeof(string)) field.SetValue(data, (string)value);
		}
		UserID = data.id;
		// Read on every user section, unlike localization and tutorial_step, which are applied
		// only when present.
		BalanceController.FreeTrainCount = node["free_trainings"].AsInt;
		if (node["localization"] != null) CurrentLocalization = node["localization"];
		// Reputation keys are quest group ids written as text. int.Parse throws on a key that is
		// not a number, and ids the balance doesn't know are skipped.
		foreach (string key in node["reputation"].Keys) {
			QuestGroup group = BalanceController.Instance.GetQuestGroup(int.Parse(key));
			if (group != null) group.Reputation = node["reputation"][key].AsInt;
		}
		List<int> done = new List<int>();
		// The finished additional tutors are rebuilt from the full list each time and handed over
		// as one list.
		foreach (JSONNode type in node["tutors_done"].Children) done.Add(type.AsInt);
		AdditionalTutor.Instance.SetFinished(done);
		// SetStep shows that step's window, or ends the tutorial for step 0.
		if (node["tutorial_step"] != null) TutorialController.Instance.SetStep(node["tutorial_step"].AsInt);
	}

	/// <summary>
	/// Updates the heroes of the list in place by ID, adds new ones and drops those not sent.
	/// </summary>
	private static void ReadHeroes(JSONNode node, List<Hero> heroes) {
		// The old list is copied before the same list object is refilled in the reply's order. A
		// hero whose id was already present keeps its object, so references held elsewhere stay
		// current. For example, old ids 1 and 2 with a reply of 2 and 3 reuse hero 2, create hero
		// 3 and drop hero 1. A duplicated id finds the same old object twice, so the list holds it
		// twice with the later values.
		List<Hero> old = new List<Hero>(heroes);
		heroes.Clear();
		foreach (JSONNode n in node.Children) {
			Hero hero = old.Find(h => h.ID == n["id"].AsInt) ?? new Hero();
			hero.ID = n["id"].AsInt;
			hero.Name = n["name"];
			hero.Level = n["level"].AsInt;
			hero.RareLevel = n["rare_level"].AsInt;
			hero.BasicClass = n["basic_class"].AsInt;
			hero.HeroSubClass = n["sub_class"].AsInt;
			hero.BasicType = (Enums.BasicType)n["basic_type"].AsInt;
			hero.Strength = n["strength"].AsInt;
			hero.Agility = n["agility"].AsInt;
			hero.Intellect = n["intellect"].AsInt;
			hero.Speed = n["speed"].AsInt;
			hero.PrimaryStatID = n["primary_stat"].AsInt;
			hero.isChoosen = n["in_team"].AsBool;
			hero.ConsumeUpgraded = n["consume_upgraded"].AsBool;
			heroes.Add(hero);
		}
	}

	/// <summary>
	/// The dictionary object is kept, but its entries are cleared and refilled under each entry's
	/// id, so a repeated id keeps the last entry.
	/// </summary>
	private static void ReadItems(JSONNode node) {
		Dictionary<int, Item> items = OnlineBuffer.Instance.ClothAtUnit;
		items.Clear();
		foreach (JSONNode n in node.Children) {
			Item item = new Item { itemID = n["item_id"].AsInt };
			foreach (JSONNode heroID in n["heroes"].Children) {
				// Keyed by hero id, so a hero listed twice gets one entry.
				item.itemsOnHero[heroID.AsInt] = new Item.ItemOnHero { heroID = heroID.AsInt };
			}
			items[n["id"].AsInt] = item;
		}
	}

	/// <summary>
	/// Cities are matched by id and updated in place, and new ids are appended. Unlike heroes,
	/// cities absent from the reply stay in the list.
	/// </summary>
	private static void ReadCities(JSONNode node) {
		WorldController world = WorldController.Instance;
		foreach (JSONNode n in node.Children) {
			City city = world.GetCity(n["id"].AsInt);
			if (city == null) {
				city = new City { ID = n["id"].AsInt };
				world.Cities.Add(city);
			}
			city.UserCityID = n["user_city_id"].AsInt;
			city.Name = n["name"];
			city.Description = n["description"];
			city.CityType = n["type"].AsInt;
			city.Status = (BuildingStatus)n["status"].AsInt;
			city.GoldIncome = n["gold_income"].AsInt;
			city.RewardXP = n["reward_xp"].AsInt;
			city.RewardGold = n["reward_gold"].AsInt;
			city.RewardCrystals = n["reward_crystals"].AsInt;
			city.OccupationPrice = n["occupation_price"].AsInt;
			city.MaxBuildings = n["max_buildings"].AsInt;
			// Goes through ReadHeroes, so the city's NPCList keeps its list object and its reused
			// heroes.
			ReadHeroes(n["npcs"], city.NPCList);
			// Buildings are rebuilt each time and tagged with the city's UserCityID, which is why
			// that field is read before them.
			city.Buildings.Clear();
			foreach (JSONNode b in n["buildings"].Children) {
				city.Buildings.Add(new CityBuilding { TypeID = b["type_id"].AsInt, UserCityID = city.UserCityID });
			}
		}
	}

	/// <summary>
	/// Returns true when an event became performed with this reply.
	/// </summary>
	private static bool ReadEvents(JSONNode node) {
		// Events follow the same pattern as cities: they are matched by DynamicID, updated in
		// place, appended when new and never removed here.
		List<GameEvent> events = WorldController.Instance.Events;
		bool finished = false;
		foreach (JSONNode n in node.Children) {
			GameEvent e = events.Find(x => x.DynamicID == n["id"].AsInt);
			if (e == null) {
				e = new GameEvent { DynamicID = n["id"].AsInt };
				events.Add(e);
			}
			e.Type = (TypeOfEvent)n["type"].AsInt;
			e.EventName = n["name"];
			e.EventDesc = n["desc"];
			e.GoldReward = n["gold_reward"].AsInt;
			e.CrystalReward = n["crystal_reward"].AsInt;
			e.ExchangeLimit = n["exchange_limit"].AsInt;
			// Reads the stored flag before the next line overwrites it. Finished is therefore true
			// only for an event stored as not performed and now sent as performed, and an event
			// already performed does not count again.
			finished |= !e.Performed && n["performed"].AsBool;
			e.Performed = n["performed"].AsBool;
			ReadHeroes(n["npcs"], e.NPCList);
		}
		return finished;
	}

	/// <summary>
	/// Fills the given clan, or a new one when null, and returns it. The members list is cleared
	/// and rebuilt each time.
	/// </summary>
	private static Clan ReadClanModel(JSONNode node, Clan clan) {
		clan = clan ?? new Clan();
		clan.ClanID = node["id"].AsInt;
		clan.Name = node["name"];
		clan.Level = node["level"].AsInt;
		clan.Glory = node["glory"].AsInt;
		clan.Members.Clear();
		foreach (JSONNode m in node["members"].Children) {
			clan.Members.Add(new Player.PublicData { UserID = m["id"].AsInt, UserName = m["name"], Level = m["level"].AsInt });
		}
		return clan;
	}

	private static void ReadClan(JSONNode node) {
		ClanController clans = ClanController.Instance;
		clans.ClanID = node["id"].AsInt;
		// A clan id of 0 or less means no clan, and CurrentClan becomes null. Otherwise the
		// existing CurrentClan object is refilled.
		clans.CurrentClan = clans.ClanID > 0 ? ReadClanModel(node, clans.CurrentClan) : null;
		clans.Level = node["level"].AsInt;
		ClanController.CurrentRank = node["rank"].AsInt;
		// The list is refilled with the balance's own ClanWarRegion objects, whose CaptureTime is
		// written in place. Ids the balance doesn't know are skipped and don't count in
		// RegionsCount.
		clans.Regions.Clear();
		foreach (JSONNode r in node["regions"].Children) {
			ClanWarRegion region = BalanceController.Instance.GetClanWarRegion(r["id"].AsInt);
			if (region != null) {
				region.CaptureTime = r["capture_time"].AsInt;
				clans.Regions.Add(region);
			}
		}
		clans.RegionsCount = clans.Regions.Count;
		// Called after the region list is final, so the income reflects this reply's regions.
		BalanceController.Instance.UpdateClanIncome();
	}

	private static void ReadClanWar(JSONNode node) {
		ClanWarController war = ClanWarController.Instance;
		war.Active = node["active"].AsBool;
		war.Finished = node["finished"].AsBool;
		war.Clan1 = ReadClanModel(node["clan1"], war.Clan1);
		war.Clan2 = ReadClanModel(node["clan2"], war.Clan2);
		// Taken from the clans just read, so the ids always match the models.
		war.ClanID1 = war.Clan1.ClanID;
		war.ClanID2 = war.Clan2.ClanID;
		war.Clan1Score = node["score1"].AsInt;
		war.Clan2Score = node["score2"].AsInt;
		war.Phase = node["phase"].AsInt;
	}

	/// <summary>
	/// The three channels are handed over as raw nodes. Requests and invites are turned into new
	/// lists and passed whole, so each chat section replaces them.
	/// </summary>
	private static void ReadChat(JSONNode node) {
		ChatController chat = ChatController.Instance;
		chat.UpdateGlobalMessage(node["general"]);
		chat.UpdateCountryMessage(node["country"]);
		chat.UpdateClanMessage(node["clan"]);
		List<ClanRequest> requests = new List<ClanRequest>();
		foreach (JSONNode n in node["requests"].Children) {
			requests.Add(new ClanRequest { ID = n["id"].AsInt, userID = n["user_id"].AsInt, userName = n["name"], Level = n["level"].AsInt,
				Glory = n["glory"].AsInt, sendTime = n["timestamp"].AsDouble });
		}
		chat.UpdateClanRequest(requests);
		List<ClanInvite> invites = new List<ClanInvite>();
		foreach (JSONNode n in node["invites"].Children) {
			invites.Add(new ClanInvite { ID = n["id"].AsInt, clanID = n["clan_id"].AsInt, ClanName = n["clan_name"], ClanLevel = n["level"].AsInt,
				ClanGlory = n["glory"].AsInt, sendTime = n["timestamp"].AsDouble });
		}
		chat.UpdateClanInvite(invites);
	}

	/// <summary>
	/// Builds a new ProfileInfo each time. Level and league_id fill both the info and its
	/// PublicData. Its heroes go into the info's own list rather than the player's, and
	/// UpdateHeroParameters is given that list.
	/// </summary>
	private static ProfileInfo ReadProfile(JSONNode node) {
		ProfileInfo info = new ProfileInfo { exp = node["exp"].AsInt, level = node["level"].AsInt, league_id = node["league_id"].AsInt,
			rank = node["rank"].AsInt };
		info.data = new Player.PublicData { UserID = node["id"].AsInt, UserName = node["name"], Level = node["level"].AsInt,
			Glory = node["glory"].AsInt, LeagueID = node["league_id"].AsInt, TeamPower = node["team_power"].AsInt };
		ReadHeroes(node["heroes"], info.HeroesList);
		Player.Instance.UpdateHeroParameters(info.HeroesList);
		return info;
	}
}
