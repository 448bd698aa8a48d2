using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the example host plays it: a fresh game server stand-in (world.json, optionally
/// edited), a fresh engine and scene, logged in.
/// </summary>
public sealed class GameSession : IDisposable
{
    static readonly List<(FieldInfo field, object value)> initialStatics = SnapshotStatics();
    readonly GameServer.Server server;
    readonly StringWriter output = new StringWriter();
    public readonly Commands Commands;
    public readonly string PrefsFile;

    public GameSession(Action<JsonNode> editWorld = null, string prefsFile = null)
    {
        JsonNode world = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "world.json")));
        editWorld?.Invoke(world);
        string worldFile = Path.GetTempFileName();
        File.WriteAllText(worldFile, world.ToJsonString());
        string url = "http://127.0.0.1:" + FreePort() + "/";
        server = new GameServer.Server(url, worldFile);
        server.Start();

        EngineLoop.Reset();
        foreach ((FieldInfo field, object value) in initialStatics) field.SetValue(null, value);
        ServerController.ServerURL = url;
        PrefsFile = prefsFile ?? Path.GetTempFileName() + ".json";
        PlayerPrefs.FilePath = PrefsFile;
        Commands = new Commands { Out = output };
        Scene.Build(Commands);
        Commands.Wait(0.3f);
    }

    /// <summary>
    /// Runs typed commands and returns what they printed.
    /// </summary>
    public string Run(params string[] lines)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in lines) Commands.Run(line);
        return output.ToString();
    }

    /// <summary>
    /// Runs typed commands and returns what the game logged to the console meanwhile.
    /// </summary>
    public string Logged(params string[] lines)
    {
        StringWriter console = new StringWriter();
        TextWriter was = Console.Out;
        Console.SetOut(console);
        try { Run(lines); }
        finally { Console.SetOut(was); }
        return console.ToString();
    }

    public T Get<T>(string name) where T : Component
    {
        return Commands.Find(name).GetComponent<T>();
    }

    public bool Active(string name)
    {
        return Commands.Find(name).activeInHierarchy;
    }

    public string Text(string name)
    {
        return Get<UnityEngine.UI.Text>(name).text;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        server.Dispose();
    }

    static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The game's statics as they are before any scene ran, so each session starts like a new program.
    /// </summary>
    static List<(FieldInfo, object)> SnapshotStatics()
    {
        return typeof(MainController).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => (f, f.GetValue(null)))
            .ToList();
    }
}
