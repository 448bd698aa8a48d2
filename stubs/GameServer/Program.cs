// Stand-in for the game's server, which is not available: a console program serving the game's HTTP protocol
// (the one src/ServerController.cs speaks: one GET {ServerURL}{action}?args a request, reply sections applied
// in Apply) on loopback from one player's account in world.json, with prices and rewards from balance.json.
// State lives in memory only; world.json is never written back.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer {

internal static class Program {
  public static int Main(string[] args) {
    string url = "http://127.0.0.1:8085/", world = null;
    for (int i = 0; i + 1 < args.Length; i++) {
      if (args[i] == "--url") url = args[++i];
      else if (args[i] == "--world") world = args[++i];
    }
    using var server = new Server(url, world);
    server.Start();
    Console.WriteLine("Game server listening on " + url + " (Ctrl+C stops it)");
    using var quit = new ManualResetEventSlim();
    Console.CancelKeyPress += (_, e) => { e.Cancel = true; quit.Set(); };
    quit.Wait();
    return 0;
  }
}

/// <summary>A refusal: the reply carries it as "error" (the client shows it in message window 1).</summary>
public sealed class GameError : Exception {
  public GameError(string message) : base(message) { }
}

/// <summary>Serves the protocol over HttpListener; each request is handled under one lock on the state.</summary>
public sealed partial class Server : IDisposable {
  static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
  static readonly JsonDocumentOptions Doc = new() { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

  readonly HttpListener listener = new();
  readonly object gate = new();
  readonly JsonObject world, balance;
  Thread loop;

  public Server(string url, string worldPath = null, string balancePath = null) {
    world = Load(worldPath ?? Path.Combine(AppContext.BaseDirectory, "world.json"));
    balance = Load(balancePath ?? Path.Combine(AppContext.BaseDirectory, "balance.json"));
    ShiftTimes(world, Now);
    listener.Prefixes.Add(url.EndsWith('/') ? url : url + "/");
  }

  public void Start() {
    listener.Start();
    loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
    loop.Start();
  }

  public void Dispose() {
    try { listener.Close(); } catch (ObjectDisposedException) { }
    loop?.Join(1000);
  }

  static JsonObject Load(string path) => JsonNode.Parse(File.ReadAllText(path), null, Doc).AsObject();

  static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

  /// <summary>world.json times are "seconds before the start": t > 0 becomes start - t, 0 stays 0.</summary>
  static void ShiftTimes(JsonNode node, int start) {
    if (node is JsonArray arr) foreach (var item in arr) ShiftTimes(item, start);
    if (node is not JsonObject obj) return;
    foreach (var (key, value) in obj.ToList()) {
      if (value is JsonValue v && (key == "timestamp" || key == "capture_time" || key.EndsWith("_timestamp"))) {
        if (v.TryGetValue(out int t) && t > 0) obj[key] = start - t;
      } else ShiftTimes(value, start);
    }
  }

  void Serve() {
    while (listener.IsListening) {
      HttpListenerContext ctx;
      try { ctx = listener.GetContext(); } catch (Exception) { break; }
      ThreadPool.QueueUserWorkItem(_ => Reply(ctx));
    }
  }

  void Reply(HttpListenerContext ctx) {
    try {
      string action = ctx.Request.Url.AbsolutePath.TrimEnd('/');
      action = action[(action.LastIndexOf('/') + 1)..];
      var args = ParseQuery(ctx.Request.Url.Query);
      JsonObject reply;
      lock (gate) reply = Handle(action, args);
      byte[] body = Encoding.UTF8.GetBytes(reply.ToJsonString(Json));
      ctx.Response.ContentType = "application/json; charset=utf-8";
      ctx.Response.AddHeader("Access-Control-Allow-Origin", "*");
      ctx.Response.ContentLength64 = body.Length;
      ctx.Response.OutputStream.Write(body);
      ctx.Response.Close();
    } catch (Exception) {
      // The client went away or the server is stopping.
    }
  }

  /// <summary>Query values are escaped with Uri.EscapeDataString or WWW.EscapeURL ('+' for a space).</summary>
  static Dictionary<string, string> ParseQuery(string query) {
    var args = new Dictionary<string, string>();
    foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)) {
      int eq = pair.IndexOf('=');
      string k = eq < 0 ? pair : pair[..eq], v = eq < 0 ? "" : pair[(eq + 1)..];
      args[Unescape(k)] = Unescape(v);
    }
    return args;
  }

  static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

  /// <summary>Runs one action; a refusal (or a bug) becomes {"server_time","error"}.</summary>
  JsonObject Handle(string action, Dictionary<string, string> args) {
    var reply = new JsonObject { ["server_time"] = Now };
    try {
      Dispatch(action, new Args(args), reply);
    } catch (GameError e) {
      reply = new JsonObject { ["server_time"] = Now, ["error"] = e.Message };
    } catch (Exception e) {
      Console.WriteLine($"{action} failed: {e}");
      reply = new JsonObject { ["server_time"] = Now, ["error"] = $"Server error in {action}: {e.Message}" };
    }
    return reply;
  }

  /// <summary>An action's arguments, refusing missing or malformed ones.</summary>
  sealed class Args(Dictionary<string, string> values) {
    public bool Has(string key) => values.ContainsKey(key);
    public string Opt(string key) => values.TryGetValue(key, out var v) ? v : "";
    public string Str(string key) => values.TryGetValue(key, out var v) ? v : throw new GameError("Missing argument " + key);
    public int Int(string key) => int.TryParse(Str(key), out int v) ? v : throw new GameError("Bad argument " + key);
    public bool Flag(string key) => Str(key) is "1" or "true" or "True";
  }

  // ---- state helpers ----

  JsonObject User => world["user"].AsObject();
  JsonArray Heroes => world["heroes"].AsArray();
  JsonArray Cities => world["cities"].AsArray();
  JsonArray Events => world["events"].AsArray();
  JsonObject Clan => world["clan"] as JsonObject;
  JsonObject Chat => world["chat"].AsObject();

  static int I(JsonNode node, string key) => node?[key] is JsonValue v ? (v.TryGetValue(out int i) ? i : (int)v.GetValue<double>()) : 0;
  static double D(JsonNode node, string key) => node?[key] is JsonValue v ? v.GetValue<double>() : 0;
  static bool B(JsonNode node, string key) => node?[key] is JsonValue v && v.GetValue<bool>();
  static string S(JsonNode node, string key) => node?[key]?.GetValue<string>() ?? "";
  static void Add(JsonNode node, string key, int delta) => node[key] = I(node, key) + delta;

  static JsonArray List(JsonNode node, string key) {
    if (node[key] is JsonArray a) return a;
    var fresh = new JsonArray();
    node[key] = fresh;
    return fresh;
  }

  static JsonObject Find(JsonArray list, int id, string key = "id") =>
    list.OfType<JsonObject>().FirstOrDefault(o => I(o, key) == id);

  JsonObject BalanceItem(string list, int id, string key = "id") => Find(balance[list].AsArray(), id, key);

  JsonObject Hero(int id) => Find(Heroes, id) ?? throw new GameError("Unknown hero " + id);

  /// <summary>A city by its id, or else by its user_city_id (the two ranges do not overlap).</summary>
  JsonObject City(int id) => Find(Cities, id) ?? Find(Cities, id, "user_city_id") ?? throw new GameError("Unknown city " + id);

  JsonObject Event(int id) => Find(Events, id) ?? throw new GameError("Unknown event " + id);

  JsonObject OwnClan => Clan ?? throw new GameError("You are not in a clan");

  static string StatKey(int stat) => stat switch { 1 => "strength", 2 => "agility", 3 => "intellect", _ => "speed" };

  static int Primary(JsonNode hero) => I(hero, StatKey(I(hero, "primary_stat")));

  /// <summary>Takes gold and crystals from the player, refusing when either is short.</summary>
  void Pay(int gold, int crystals) {
    if (I(User, "gold") < gold) throw new GameError("Not enough gold");
    if (I(User, "gems") < crystals) throw new GameError("Not enough crystals");
    Add(User, "gold", -gold);
    Add(User, "gems", -crystals);
  }

  /// <summary>Copies the named world sections into the reply ("clan" may be null = no clan).</summary>
  void Put(JsonObject reply, params string[] sections) {
    foreach (var s in sections) reply[s] = world[s]?.DeepClone();
  }

  /// <summary>Hourly income: Captured cities' gold_income plus their buildings' gold_reward.</summary>
  int HourlyIncome() {
    int income = 0;
    foreach (var city in Cities.Where(c => I(c, "status") == 1)) {
      income += I(city, "gold_income");
      foreach (var b in List(city, "buildings")) income += I(BalanceItem("buildings", I(b, "type_id")), "gold_reward");
    }
    return income;
  }

  int TaxDue() {
    int elapsed = Now - I(User, "last_tax_timestamp");
    int periods = Math.Min(I(balance, "tax_max_periods"), Math.Max(0, elapsed / Math.Max(1, I(balance, "tax_period"))));
    return HourlyIncome() * periods;
  }

  static JsonObject ClanModel(JsonObject clan) =>
    clan == null ? null : new JsonObject { ["id"] = I(clan, "id"), ["name"] = S(clan, "name"), ["role"] = I(clan, "rank") };

  /// <summary>The player's own profile, built from the account.</summary>
  JsonObject OwnProfile() {
    var hero = balance["hero"];
    var team = Heroes.Where(h => B(h, "in_team"));
    return new JsonObject {
      ["id"] = I(User, "id"), ["name"] = S(User, "name"), ["level"] = I(User, "level"), ["exp"] = I(User, "exp"),
      ["league_id"] = I(User, "league_id"), ["rank"] = I(Clan, "rank"), ["glory"] = I(User, "trophies"),
      ["team_power"] = team.Sum(h => Primary(h) * I(hero, "attack_per_primary") + I(h, "level") * I(hero, "attack_per_level")),
      ["heroes"] = new JsonArray(team.Select(h => h.DeepClone()).ToArray()),
    };
  }
}
}
