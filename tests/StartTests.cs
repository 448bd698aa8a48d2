/*
 * Logs in through the game's own classes against the local server and checks the numbers that land
 * in the player, world, clan and training window. It then checks that no static event still holds
 * a destroyed scene object, and that a refused request shows the server's error text.
 */
using System.Reflection;
using Xunit;

/// <summary>Login through the real classes against the server stand-in.</summary>
public class StartTests
{
    [Fact]
    public void LoginBringsTheWorldsNumbersToTheClassesAndTheTrainingWindow()
    {
        using GameSession game = new GameSession();
        Player p = Player.Instance;
        Assert.Equal((12000, 150, 62, 40, 60), (p.Gold, p.Crystals, p.Level, p.TrainingPoints, p.MaxTrainPoints));
        // The last tax time is 9000 seconds before server time, with two seconds of slack for time
        // passing during login.
        Assert.InRange(OnlineBuffer.ServerTime - OnlineBuffer.Instance.LastTaxTime, 9000, 9002);
        Hero sigurd = p.getHeroAtIndex(0);
        Assert.Equal((8, "Sigurd", 30, 60, 25), (p.getHeroesCount(), sigurd.FullName, sigurd.Level, sigurd.Strength, sigurd.Agility));
        // Cities 1 and 2 are captured, city 3 is available and city 4 is in riot.
        Assert.Equal(new[] { BuildingStatus.Captured, BuildingStatus.Captured, BuildingStatus.Avaliable, BuildingStatus.Riot },
            new[] { 1, 2, 3, 4 }.Select(id => WorldController.Instance.GetCity(id).Status));
        Assert.Equal(new[] { TypeOfEvent.Battle, TypeOfEvent.Exchange }, WorldController.Instance.Events.Select(e => e.GetEventType()));
        Clan clan = ClanController.Instance.CurrentClan;
        Assert.Equal(("Iron Wolves", 3, 4), (clan.Name, clan.Level, clan.Members.Count));

        // show prints each label as name: "text", which the loop below matches.
        string training = game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "show TrainingWindow");
        foreach (string label in new[] { "NameLabel: \"SIGURD\"", "LevelLabel: \"30\"", "TrainPointsLabel: \"40/60\"",
            "StrLabel: \"60\"", "AgLabel: \"25\"", "IntLabel: \"10\"", "SpeedLabel: \"18\"" })
            Assert.Contains(label, training);
    }

    [Fact]
    public void DestroyedSceneLeavesNoHandlerInTheStaticEvents()
    {
        using GameSession game = new GameSession();
        // Opens and closes every window so each one subscribes its handlers.
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "close TrainingWindow", "click HeroCard2.OnClick", "click ManagePanel.ClassUp",
            "close ClassWindow", "open TeamWindow", "close TeamWindow", "click Controllers.SelectCity 1", "click BuildingsWindow.Collect", "close TaxesWindow",
            "close BuildingsWindow", "click Controllers.SelectEvent 1", "close EventWindow", "click Controllers.SelectEvent 2", "close TradeWindow",
            "open ClanWarMap", "close ClanWarMap", "click Chat.MoveChatObject");
        // Collects the target of every handler in every static delegate field of the game's
        // assembly.
        object[] Handlers() => typeof(MainController).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && f.GetValue(null) != null)
            .SelectMany(f => ((Delegate)f.GetValue(null)).GetInvocationList()).Select(d => d.Target).ToArray();
        Type[] windows = { typeof(BuildingsWindow), typeof(TaxesWindow), typeof(TrainingWindow), typeof(TeamManager), typeof(ClassWindow), typeof(TradingWindow),
            typeof(ChatWindow), typeof(EventWindow), typeof(ClanWarMap), typeof(HeroPanel), typeof(MapController), typeof(MainController) };
        // Each listed type must have at least one handler subscribed before the scene is
        // destroyed.
        Assert.All(windows, w => Assert.Contains(Handlers(), h => w.IsInstanceOfType(h)));
        foreach (string root in new[] { "Canvas", "Controllers" }) UnityEngine.Object.Destroy(game.Commands.Find(root));
        // A destroyed Unity object compares equal to null, so this finds any handler still
        // pointing at an object destroyed with the two roots.
        Assert.DoesNotContain(Handlers(), h => h is UnityEngine.Object o && o == null);
    }

    [Fact]
    public void RefusedActionShowsTheServersErrorInMessageWindow1()
    {
        using GameSession game = new GameSession();
        // The server refuses the build, and its error text shows in Message1. No building appears
        // in city 3.
        game.Run("click Controllers.CreateBuilding 103 1", "wait 0.2");
        Assert.Equal("The city is not yours.", game.Text("Message1/Message"));
        Assert.Empty(WorldController.Instance.GetCity(3).Buildings);
    }
}
