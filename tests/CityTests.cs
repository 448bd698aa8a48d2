/*
 * Drives the building and taxes screens through a logged-in GameSession and checks gold, labels
 * and sprites after each typed command. Each test builds its own session, some with an edited
 * world. Gold starts at the login value of 12000 that StartTests asserts, so the gold checks below
 * are counted from that figure.
 */
using System.Text.Json.Nodes;
using UnityEngine.UI;
using Xunit;

/// <summary>Building in captured cities, taxes, and moving between cities.</summary>
public class CityTests
{
    /// <summary>
    /// Reads the name of the sprite on the Image at that path, which is how button and icon states
    /// are told apart.
    /// </summary>
    static string Sprite(GameSession game, string name) => game.Get<Image>(name).sprite.name;

    [Fact]
    public void BuildingPaysItsPriceAndUpdatesCountsAndCards()
    {
        using GameSession game = new GameSession();
        game.Run("click Controllers.SelectCity 1", "click Building2.Build");
        Assert.Equal(("Crystal Mine", "2000"), (game.Text("Message8/BuildingName"), game.Text("Message8/PriceText")));
        // Confirming spends the price: 12000 - 2000 leaves the 10000 asserted next.
        game.Run("click Message8.Yes", "wait 0.2");
        Assert.Equal(10000, Player.Instance.Gold);
        Assert.Equal("3/6", game.Text("BuildingsWindow/CollectedText"));
        Assert.True(game.Active("Building2/GreenBorder"));
        // After the build, the card of building 4 offers its price in crystals: 10, with the
        // crystal icon.
        Assert.Equal(("10", "crystal_icon"), (game.Text("Building4/Bottom/PriceCoinsText"), Sprite(game, "Building4/Bottom/PriceIcon")));
    }

    [Fact]
    public void CollectingPaysTheDueTaxesOnceAndFliesTheCoins()
    {
        using GameSession game = new GameSession();
        game.Run("click Controllers.SelectCity 1", "click BuildingsWindow.Collect");
        // The world's last tax is about 9000 seconds old, so two whole hours at 350 per hour give
        // 700.
        Assert.Equal(("700", "+ 350"), (game.Text("TaxesWindow/GoldTotal"), game.Text("TaxesWindow/GoldPerHour")));
        game.Run("click TaxesWindow.Collect", "wait 0.1");
        // Three coin objects are still flying 0.1 seconds after collecting, and none are left
        // after more waiting.
        Assert.Equal(3, game.Commands.Find("CoinsContainer").transform.childCount);
        Assert.Equal(("button_grey", "01:00:00"), (Sprite(game, "TaxesWindow/CollectButton"), game.Text("ButtonTimerLabel")));
        // The second Collect falls inside the one hour cooldown shown as 01:00:00, so gold stays
        // at 12000 + 700 = 12700 and no Message1 appears.
        game.Run("wait 1", "click TaxesWindow.Collect", "wait 0.2");
        Assert.Equal(0, game.Commands.Find("CoinsContainer").transform.childCount);
        Assert.Equal(12700, Player.Instance.Gold);
        Assert.False(game.Active("Message1"));
    }

    /// <summary>
    /// Worked cases: 1800 s is less than one period, so nothing is due. 9000 s holds two whole
    /// hours, which gives 700. 36000 s would hold ten hours, or 3500, but the amount is capped at
    /// 2450, which is seven periods.
    /// </summary>
    [Theory]
    [InlineData(1800, 0, false)]
    [InlineData(3600, 350, true)]
    [InlineData(9000, 700, true)]
    [InlineData(36000, 2450, true)]
    public void TaxesGrowPerWholePeriodUpToTheMaximumAndAreCollectableAfterTheCooldown(int secondsAgo, int due, bool canCollect)
    {
        using GameSession game = new GameSession(w => w["user"]["last_tax_timestamp"] = secondsAgo);
        MainController.Instance.UpdateTaxes();
        Assert.Equal((due, 350, canCollect), ((int)MainController.CurrentTaxesAmount, (int)MainController.TaxesPerHour, MainController.CanCollectTaxes));
    }

    [Fact]
    public void NothingIsOfferedPastThePriceListOrInAFullCity()
    {
        using GameSession game = new GameSession(w => w["cities"][0]["buildings"] = JsonNode.Parse("[{\"type_id\":1},{\"type_id\":2},{\"type_id\":3},{\"type_id\":4}]"));
        game.Run("click Controllers.SelectCity 1");
        // Type 5 has no price, so the price list ends before it.
        Assert.Null(BalanceController.Instance.GetBuildingInfo(5).GetPrice());
        game.Run("click Building5.Build");
        Assert.Equal("No more buildings can be built in this city.", game.Text("Message1/Message"));
        Assert.False(game.Active("Message8"));
        // City 2 is then opened. Its building 3 is locked, and pressing Build there opens neither
        // the confirm window nor an error.
        game.Run("close Message1", "click BuildingsWindow.CloseThisWindow", "click Controllers.SelectCity 2", "click Building3.Build");
        Assert.True(game.Active("Building3/LockIcon"));
        Assert.False(game.Active("Message8") || game.Active("Message1"));
    }

    [Fact]
    public void NextAndPrevFindCapturedCitiesWithRoomOrStay()
    {
        using GameSession game = new GameSession(w => w["cities"][4]["status"] = 1);
        game.Run("click Controllers.SelectCity 1");
        // Clicks Next twice and Prev twice and reads the city name after each click. The repeated
        // names show that a button keeps the current city when no further captured city with room
        // lies in that direction.
        string[] names = new[] { "BuildingsWindow.Next", "BuildingsWindow.Next", "BuildingsWindow.Prev", "BuildingsWindow.Prev" }
            .Select(button => { game.Run("click " + button); return game.Text("BuildingsWindow/CityName"); }).ToArray();
        Assert.Equal(new[] { "Frostpeak", "Frostpeak", "Ravenhold", "Ravenhold" }, names);
    }
}
