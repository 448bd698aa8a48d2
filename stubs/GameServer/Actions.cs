// Part of the game server stand-in: the protocol's actions (the requests src/ServerController.cs sends), each changing the in-memory state and naming the sections it answers.
using System.Text.Json.Nodes;

namespace GameServer {

public sealed partial class Server {
  void Dispatch(string action, Args a, JsonObject r) {
    switch (action) {
      case "login": Put(r, "user", "heroes", "items", "cities", "events", "clan", "clan_war", "chat"); break;
      case "chat": Put(r, "chat"); break;
      case "chat_send": ChatSend(a.Str("channel"), a.Str("text")); Put(r, "chat"); break;
      case "log": Console.WriteLine($"[client log {a.Opt("level")}] {a.Opt("message")}"); break;
      case "class_up": ClassUp(a.Int("hero_id"), a.Int("class_id")); Put(r, "user", "heroes"); break;
      case "city_capture": CityCapture(a.Int("city_id")); Put(r, "user", "cities"); break;
      case "city_riot":
        if (I(City(a.Int("city_id")), "status") != 2) throw new GameError("There is no riot in this city");
        Put(r, "user", "cities"); break;
      case "battle_finish": BattleFinish(a.Str("type"), a.Int("id"), a.Flag("win")); Put(r, "user", "cities", "events"); break;
      case "taxes": r["tax"] = TaxDue(); break;
      case "taxes_collect": TaxesCollect(); Put(r, "user"); r["tax"] = 0; Put(r, "cities"); break;
      case "building_create": BuildingCreate(a.Int("user_city_id"), a.Int("building_id")); Put(r, "user", "cities"); break;
      case "clan_members": r["clan_preview"] = ClanPreview(a.Int("clan_id")); break;
      case "clan_invite":
        _ = OwnClan;
        List(world, "sent_invites").Add(new JsonObject { ["user_id"] = a.Int("user_id"), ["text"] = a.Opt("text"), ["timestamp"] = Now });
        break;
      case "clan_request": ClanRequest(a.Int("id"), a.Flag("accept")); Put(r, "clan", "chat"); break;
      case "clan_invite_answer": ClanInviteAnswer(a.Int("id"), a.Flag("accept")); Put(r, "clan", "chat"); break;
      case "hero_sell": HeroSell(a.Int("hero_id")); Put(r, "user", "heroes"); break;
      case "hero_use": HeroUse(a.Int("hero_id"), a.Int("target_id")); Put(r, "user", "heroes"); break;
      case "hero_train": HeroTrain(a.Int("hero_id"), a.Int("training_id")); Put(r, "user", "heroes"); break;
      case "hero_team": HeroTeam(a.Int("hero_id"), a.Flag("in_team")); Put(r, "heroes"); break;
      case "exchange": Exchange(a.Int("event_id"), a); Put(r, "user", "events"); break;
      case "clan_tax": ClanTax(); Put(r, "user", "clan"); break;
      case "clan_war_search":
        var own = OwnClan;
        world["clan_war"] = new JsonObject {
          ["active"] = true, ["clan1"] = new JsonObject { ["id"] = I(own, "id"), ["name"] = S(own, "name") },
          ["clan2"] = new JsonObject { ["id"] = 0, ["name"] = "" }, ["score1"] = 0, ["score2"] = 0, ["phase"] = 0, ["finished"] = false,
        };
        Put(r, "clan_war"); break;
      case "clan_war": Put(r, "clan_war", "clan"); break;
      case "profile":
        int uid = a.Int("user_id");
        r["profile"] = uid == I(User, "id") ? OwnProfile()
          : Find(List(world, "players"), uid)?.DeepClone() ?? throw new GameError("Unknown player " + uid);
        break;
      case "chat_ban": ChatBan(a.Int("user_id")); break;
      case "tutorial": Tutorial(a.Int("step")); Put(r, "user"); break;
      case "tutor_end":
        int type = a.Int("type");
        var done = List(User, "tutors_done");
        if (!done.Any(n => n.GetValue<int>() == type)) done.Add(type);
        Put(r, "user"); break;
      default: throw new GameError("Unknown action " + action);
    }
  }

  void ChatSend(string channel, string text) {
    if (channel is not ("general" or "country" or "clan")) throw new GameError("Unknown channel " + channel);
    if (string.IsNullOrWhiteSpace(text)) throw new GameError("Empty message");
    if (channel == "clan") _ = OwnClan;
    // Timestamps identify messages, so a second message within the same second takes the next free one.
    var all = new[] { "general", "country", "clan" }.SelectMany(c => List(Chat, c)).Select(m => I(m, "timestamp")).ToHashSet();
    int ts = Now;
    while (all.Contains(ts)) ts++;
    var msg = new JsonObject {
      ["timestamp"] = ts, ["message"] = text,
      ["user_model"] = new JsonObject { ["id"] = I(User, "id"), ["name"] = S(User, "name"), ["league_id"] = I(User, "league_id") },
    };
    if (Clan != null) msg["clan_model"] = ClanModel(Clan);
    List(Chat, channel).Add(msg);
  }

  void ClassUp(int heroId, int classId) {
    var hero = Hero(heroId);
    var cls = BalanceItem("classes", classId) ?? throw new GameError("Unknown class " + classId);
    int sub = I(hero, "sub_class");
    var options = sub == 0 ? BalanceItem("branches", I(hero, "basic_class"), "basic_class")?["first"] : BalanceItem("classes", sub)?["next"];
    if (options is not JsonArray list || !list.Any(n => n.GetValue<int>() == classId))
      throw new GameError("This class is not available for the hero");
    Pay(0, I(cls, "price"));
    hero["sub_class"] = classId;
  }

  void CityCapture(int cityId) {
    var city = City(cityId);
    if (I(city, "status") == 1) throw new GameError("The city is already yours");
    Pay(I(city, "occupation_price"), 0);
  }

  void BattleFinish(string type, int id, bool win) {
    if (type == "event") {
      var ev = Event(id);
      if (win) { Add(User, "gold", I(ev, "gold_reward")); Add(User, "gems", I(ev, "crystal_reward")); }
    } else if (type is "city" or "riot") {
      var city = City(id);
      if (!win) return;
      city["status"] = 1;
      Add(User, "gold", I(city, "reward_gold"));
      Add(User, "gems", I(city, "reward_crystals"));
      Add(User, "exp", I(city, "reward_xp"));
      if (type == "city") Add(User, "SiegesWon", 1);
    } else throw new GameError("Unknown battle type " + type);
  }

  void TaxesCollect() {
    if (Now - I(User, "last_tax_timestamp") < I(balance, "taxes_cooldown")) throw new GameError("Taxes are not ready yet");
    Add(User, "gold", TaxDue());
    User["last_tax_timestamp"] = Now;
  }

  void BuildingCreate(int userCityId, int typeId) {
    var city = Find(Cities, userCityId, "user_city_id") ?? City(userCityId);
    if (BalanceItem("buildings", typeId) == null) throw new GameError("Unknown building " + typeId);
    if (I(city, "status") != 1) throw new GameError("The city is not yours");
    var buildings = List(city, "buildings");
    if (buildings.Any(b => I(b, "type_id") == typeId)) throw new GameError("This building is already built");
    var prices = balance["building_prices"].AsArray();
    if (buildings.Count >= I(city, "max_buildings") || buildings.Count >= prices.Count) throw new GameError("No room for more buildings");
    var price = prices[buildings.Count];
    Pay(I(price, "gold"), I(price, "crystal"));
    buildings.Add(new JsonObject { ["type_id"] = typeId });
  }

  JsonObject ClanPreview(int clanId) {
    var clan = Clan != null && I(Clan, "id") == clanId ? Clan : Find(List(world, "clans"), clanId) ?? throw new GameError("Unknown clan " + clanId);
    return new JsonObject {
      ["id"] = clanId, ["name"] = S(clan, "name"), ["level"] = I(clan, "level"), ["glory"] = I(clan, "glory"),
      ["members"] = List(clan, "members").DeepClone(),
    };
  }

  JsonObject Member(int id, string name, int level, int rank) =>
    new() { ["id"] = id, ["name"] = name, ["level"] = level, ["rank"] = rank };

  void ClanRequest(int id, bool accept) {
    var requests = List(Chat, "requests");
    var req = Find(requests, id) ?? throw new GameError("Unknown request " + id);
    if (accept) List(OwnClan, "members").Add(Member(I(req, "user_id"), S(req, "name"), I(req, "level"), 1));
    requests.Remove(req);
  }

  void ClanInviteAnswer(int id, bool accept) {
    var invites = List(Chat, "invites");
    var inv = Find(invites, id) ?? throw new GameError("Unknown invite " + id);
    if (accept) {
      int clanId = I(inv, "clan_id");
      var clans = List(world, "clans");
      if (Clan is JsonObject old) {
        // The clan left behind stays known to clan_members, without the player.
        var oldMembers = List(old, "members");
        oldMembers.Remove(Find(oldMembers, I(User, "id")));
        old.Remove("rank");
        if (Find(clans, I(old, "id")) is JsonObject stale) clans.Remove(stale);
        world["clan"] = null;
        clans.Add(old);
      }
      var known = Find(clans, clanId);
      var members = known?["members"]?.DeepClone() as JsonArray ?? new JsonArray();
      members.Add(Member(I(User, "id"), S(User, "name"), I(User, "level"), 1));
      world["clan"] = new JsonObject {
        ["id"] = clanId, ["name"] = S(inv, "clan_name"), ["level"] = I(inv, "level"), ["rank"] = 1, ["glory"] = I(inv, "glory"),
        ["regions"] = known?["regions"]?.DeepClone() ?? new JsonArray(), ["members"] = members,
      };
    }
    invites.Remove(inv);
  }

  void HeroSell(int heroId) {
    var hero = Hero(heroId);
    var p = balance["hero_sell_price"];
    int price = I(p, "base") + I(hero, "level") * I(p, "per_level") + I(hero, "rare_level") * I(p, "per_rare");
    Heroes.Remove(hero);
    Add(User, "gold", price);
  }

  void HeroUse(int heroId, int targetId) {
    if (heroId == targetId) throw new GameError("A hero cannot consume itself");
    var food = Hero(heroId);
    var target = Hero(targetId);
    var efficiency = balance["consume_efficiency"].AsArray();
    int rare = Math.Clamp(I(food, "rare_level"), 0, efficiency.Count - 1);
    Add(target, StatKey(I(target, "primary_stat")), (int)(efficiency[rare].GetValue<double>() * Primary(food)));
    target["consume_upgraded"] = true;
    Heroes.Remove(food);
    Add(User, "HeroesConsumed", 1);
  }

  void HeroTrain(int heroId, int trainingId) {
    var hero = Hero(heroId);
    var t = BalanceItem("trainings", trainingId) ?? throw new GameError("Unknown training " + trainingId);
    if (I(User, "level") < I(t, "level")) throw new GameError("Your level is too low for this training");
    if (I(User, "free_trainings") > 0) {
      Add(User, "free_trainings", -1);
    } else {
      if (I(User, "training_points") < I(t, "points")) throw new GameError("Not enough training points");
      Pay(I(t, "gold"), I(t, "crystals"));
      Add(User, "training_points", -I(t, "points"));
    }
    Add(hero, "strength", I(t, "str"));
    Add(hero, "agility", I(t, "agil"));
    Add(hero, "intellect", I(t, "int"));
    Add(hero, "speed", I(t, "speed"));
  }

  void HeroTeam(int heroId, bool inTeam) {
    var hero = Hero(heroId);
    if (inTeam && !B(hero, "in_team") && Heroes.Count(h => B(h, "in_team")) >= I(User, "TeamSlots"))
      throw new GameError("The team is full");
    hero["in_team"] = inTeam;
  }

  /// <summary>gold=N buys N/1000 crystals at 1000 gold each; crystals=N sells N crystals at 300 gold each.</summary>
  void Exchange(int eventId, Args a) {
    var ev = Event(eventId);
    if (I(ev, "type") != 1) throw new GameError("This event is not a trader");
    if (B(ev, "performed")) throw new GameError("You have already traded here");
    int limit = I(ev, "exchange_limit");
    int crystals = a.Has("gold") ? a.Int("gold") / 1000 : a.Int("crystals");
    if (crystals <= 0) throw new GameError("Nothing to exchange");
    if (crystals > limit) throw new GameError("The trader's limit is " + limit + " crystals");
    if (a.Has("gold")) {
      Pay(crystals * 1000, 0);
      Add(User, "gems", crystals);
    } else {
      Pay(0, crystals);
      Add(User, "gold", crystals * 300);
    }
    ev["performed"] = true;
  }

  /// <summary>One server day (ts / 86400) of income from the held regions; the rank bonus applies to gold only.</summary>
  void ClanTax() {
    var clan = OwnClan;
    int last = I(User, "last_clan_tax_timestamp");
    if (last > 0 && last / 86400 == Now / 86400) throw new GameError("The clan tax is already collected today");
    int level = I(clan, "level"), gold = 0, crystals = 0;
    foreach (var region in List(clan, "regions")) {
      var row = BalanceItem("clan_war_regions", I(region, "id"))?["bonus"] is JsonArray rows ? Find(rows, level, "level") : null;
      gold += I(row, "gold_min");
      crystals += I(row, "crystal_min");
    }
    var lvl = BalanceItem("clan_levels", level, "level");
    double bonus = I(clan, "rank") switch {
      3 => D(lvl, "tax_bonus_leader"), 2 => D(lvl, "tax_bonus_coleader"), _ => D(lvl, "tax_bonus_member"),
    };
    Add(User, "gold", (int)(gold * (1.0f + (float)bonus)));
    Add(User, "gems", crystals);
    User["last_clan_tax_timestamp"] = Now;
  }

  void ChatBan(int userId) {
    if (!B(User, "IsChatModerator")) throw new GameError("You are not a chat moderator");
    List(world, "chat_bans").Add(new JsonObject { ["user_id"] = userId, ["timestamp"] = Now });
    Console.WriteLine($"chat_ban: user {userId} banned by moderator {I(User, "id")}");
  }

  void Tutorial(int step) {
    var steps = balance["tutorial"].AsArray();
    int i = steps.IndexOf(Find(steps, step, "ID"));
    if (i < 0) throw new GameError("Unknown tutorial step " + step);
    Add(User, "gold", I(steps[i], "RewardGold"));
    Add(User, "gems", I(steps[i], "RewardGems"));
    Add(User, "magic_dust", I(steps[i], "RewardMagicDust"));
    Add(User, "exp", I(steps[i], "RewardExp"));
    User["tutorial_step"] = i + 1 < steps.Count ? I(steps[i + 1], "ID") : 0;
  }
}
}
