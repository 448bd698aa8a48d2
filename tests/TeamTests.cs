/*
 * Drives the team screen, hero cards and inventory through scripted GameSession commands, then
 * checks UI text, visibility and the player's roster. Each test starts a fresh session, sometimes
 * editing the world JSON before startup, and runs command strings in order. A "wait" step lets
 * delayed actions finish before state is read. Two helpers read an object's visibility and find a
 * hero by ID.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Team screen, hero cards and inventory zones (issue 10).</summary>
public class TeamTests
{
    /// <summary>
    /// activeSelf reflects only the object's own flag, so a card inside a hidden parent still
    /// counts as shown.
    /// </summary>
    static bool Shown(GameSession game, string name) => game.Commands.Find(name).activeSelf;

    /// <summary>
    /// Walks every roster index and returns the hero with the given ID, or null when none matches,
    /// so a sold or consumed hero can be asserted as absent.
    /// </summary>
    static Hero Hero(int id) => Enumerable.Range(0, Player.Instance.getHeroesCount()).Select(Player.Instance.getHeroAtIndex).FirstOrDefault(h => h.ID == id);

    [Fact]
    public void SellingAsksWithNameAndPriceThenPays()
    {
        using GameSession game = new GameSession();
        // Card 5 is picked before SellHero, so the confirmation names that hero and its price.
        game.Run("open TeamWindow", "click TeamCard5.OnClick", "click TeamWindow.SellHero");
        Assert.Equal(("Gunnar", "230"), (game.Text("Message3/Message"), game.Text("Message3/PriceLabel")));
        game.Run("click TeamWindow.ConfirmSell", "wait 0.2");
        // Confirming pays the 230 shown: 12000 + 230 = 12230 gold, and the roster drops from eight
        // heroes to seven.
        Assert.Equal((12230, 7, null), (Player.Instance.Gold, Player.Instance.getHeroesCount(), Hero(5)));
    }

    [Fact]
    public void ConsumingGivesEfficiencyTimesPrimaryStat()
    {
        using GameSession game = new GameSession();
        // The first card picked before UseHero is the hero given up; the card picked after it is
        // the one strengthened.
        game.Run("open TeamWindow", "click TeamCard1.OnClick", "click TeamWindow.UseHero", "click TeamCard3.OnClick");
        Assert.Equal(("Use Sigurd to strengthen Odda?\nSigurd will leave your roster.", "+42"), (game.Text("Message4/Message"), game.Text("Message4/XPLabel")));
        game.Run("click TeamWindow.ConfirmUse", "wait 0.2");
        // The previewed +42 lands on the target's Intellect (50 before, 92 after), and the target
        // is flagged as upgraded.
        Assert.Equal((null, 92, true), (Hero(1), Hero(3).Intellect, (bool)Hero(3).ConsumeUpgraded));
    }

    [Fact]
    public void HeroCardShowsTheButtonsForItsHero()
    {
        using GameSession game = new GameSession();
        string[] buttons = { "FromTeamButton", "ToTeamButton", "ClassButton", "LevelButton" };
        game.Run("click HeroCard1.OnClick");
        // Hero 1 shows the from-team and class buttons, while hero 5 shows to-team and level
        // instead.
        Assert.Equal(new[] { true, false, true, false }, buttons.Select(b => Shown(game, b)));
        game.Run("click HeroCard5.OnClick");
        Assert.Equal(new[] { false, true, false, true }, buttons.Select(b => Shown(game, b)));
        // The wait lets the team change finish before the flag and the card's team mark are
        // checked.
        game.Run("click ManagePanel.ToTeam", "wait 0.2");
        Assert.True((bool)Hero(5).isChoosen);
        Assert.True(Shown(game, "HeroCard5/TeamMark"));
    }

    [Fact]
    public void PagesHoldSixHeroesAndWrap()
    {
        using GameSession game = new GameSession();
        game.Run("open TeamWindow");
        // Encodes a page as six card names, with "-" for a hidden card, then one character per
        // dot: "_" hidden, "o" white, "." any other colour.
        string Page() => string.Join(",", Enumerable.Range(1, 6).Select(i => Shown(game, "TeamCard" + i) ? game.Text("TeamCard" + i + "/NameLabel") : "-"))
            + " " + string.Join("", Enumerable.Range(1, 3).Select(i => !Shown(game, "Dot" + i) ? "_" : game.Get<Image>("Dot" + i).color == Color.white ? "o" : "."));
        // Eight heroes fill page one and two slots of page two, and only two dots are shown.
        string first = "Sigurd,Freya,Odda,Thora,Gunnar,Sigrid o._", second = "Runa,Knut,-,-,-,- .o_";
        string After(string button) { game.Run("click TeamWindow." + button); return Page(); }
        // Next from the last page wraps to the first, and Prev from the first wraps back to the
        // last.
        Assert.Equal(new[] { first, second, first, second }, new[] { Page(), After("Next"), After("Next"), After("Prev") });
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SellingTheLastHeroOrTeamMemberIsRefused(bool lastHero)
    {
        using GameSession game = new GameSession(w =>
        {
            // With lastHero the roster is cut to its final entry, which becomes card 1; otherwise
            // only hero 1 is marked as in the team.
            JsonArray heroes = w["heroes"].AsArray();
            if (lastHero) while (heroes.Count > 1) heroes.RemoveAt(0);
            else foreach (JsonNode h in heroes) h["in_team"] = (int)h["id"] == 1;
        });
        game.Run("open TeamWindow", "click TeamCard1.OnClick", "click TeamWindow.SellHero");
        // Both setups expect the same refusal text, and the sell confirmation never opens.
        Assert.Equal(("You can't sell your last hero.", false), (game.Text("Message1/Message"), Shown(game, "Message3")));
    }

    [Fact]
    public void UpgradedTargetIsRefusedAndTappingThePickedHeroCancels()
    {
        using GameSession game = new GameSession();
        game.Run("open TeamWindow", "click TeamCard1.OnClick", "click TeamWindow.UseHero", "click TeamCard2.OnClick");
        // Card 2 is already strengthened, so the confirmation stays closed while use mode stays on
        // for another pick.
        Assert.Equal(("This hero has already been strengthened.\nChoose another one.", false, true),
            (game.Text("Message1/Message"), Shown(game, "Message4"), TeamManager.Instance.StartHeroUse));
        // Tapping the already picked card 1 leaves use mode, so the later tap on card 3 opens no
        // confirmation and the manage buttons return.
        game.Run("close Message1", "click TeamCard1.OnClick", "click TeamCard3.OnClick");
        Assert.Equal((false, true), (Shown(game, "Message4"), Shown(game, "ManageButtons")));
    }

    [Fact]
    public void ItemOfAWornGroupOffersOneZone()
    {
        using GameSession game = new GameSession(w => w["items"][4]["heroes"] = new JsonArray(1));
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToInventory", "wait 0.2");
        // Presses a slot and counts how many of the three zones become visible.
        int Zones(string slot) { game.Run("press " + slot); return new[] { "Zone1", "Zone2", "Zone3" }.Count(z => Shown(game, z)); }
        Assert.Equal(new[] { 1, 3, 3 }, new[] { Zones("ItemSlot#1"), Zones("ItemSlot#3"), Zones("ItemSlot#4") });
        // After MiniProfile#1 is pressed, slot 3 offers one zone and slot 1 offers all three, the
        // reverse of before for those two slots.
        game.Run("press MiniProfile#1");
        Assert.Equal(new[] { 1, 3 }, new[] { Zones("ItemSlot#3"), Zones("ItemSlot#1") });
    }
}
