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
        Assert.InRange(OnlineBuffer.ServerTime - OnlineBuffer.Instance.LastTaxTime, 9000, 9002);
        Hero sigurd = p.getHeroAtIndex(0);
        Assert.Equal((8, "Sigurd", 30, 60, 25), (p.getHeroesCount(), sigurd.FullName, sigurd.Level, sigurd.Strength, sigurd.Agility));
        Assert.Equal(new[] { BuildingStatus.Captured, BuildingStatus.Captured, BuildingStatus.Avaliable, BuildingStatus.Riot },
            new[] { 1, 2, 3, 4 }.Select(id => WorldController.Instance.GetCity(id).Status));
        Assert.Equal(new[] { TypeOfEvent.Battle, TypeOfEvent.Exchange }, WorldController.Instance.Events.Select(e => e.GetEventType()));
        Clan clan = ClanController.Instance.CurrentClan;
        Assert.Equal(("Iron Wolves", 3, 4), (clan.Name, clan.Level, clan.Members.Count));

        string training = game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "show TrainingWindow");
        foreach (string label in new[] { "NameLabel: \"SIGURD\"", "LevelLabel: \"30\"", "TrainPointsLabel: \"40/60\"",
            "StrLabel: \"60\"", "AgLabel: \"25\"", "IntLabel: \"10\"", "SpeedLabel: \"18\"" })
            Assert.Contains(label, training);
    }

    [Fact]
    public void RefusedActionShowsTheServersErrorInMessageWindow1()
    {
        using GameSession game = new GameSession();
        game.Run("click Controllers.CreateBuilding 103 1", "wait 0.2");
        Assert.Equal("The city is not yours.", game.Text("Message1/Message"));
        Assert.Empty(WorldController.Instance.GetCity(3).Buildings);
    }
}
