/*
 * Checks the clan war map: collecting daily clan income, how the clan's rank scales that income,
 * which labels and buttons each war stage shows, and who may start a war. Sessions edit the
 * world's clan and clan_war entries before login. One test also pushes a server update mid-session
 * through ServerController.Apply and checks that the map follows it.
 */
using System.Text.Json.Nodes;
using UnityEngine.UI;
using Xunit;

/// <summary>Clan war map (issue 11).</summary>
public class ClanWarTests
{
    /// <summary>
    /// Reads whether a button under ClanWarMap accepts clicks.
    /// </summary>
    static bool Interactable(GameSession game, string name) => game.Get<Button>("ClanWarMap/" + name).interactable;

    /// <summary>
    /// Builds a session with no active war and no opponent, where the player's clan rank is the
    /// given value.
    /// </summary>
    static GameSession NoWar(int rank) => new GameSession(w => (w["clan_war"]["active"], w["clan_war"]["clan2"]["id"], w["clan"]["rank"]) = (false, 0, rank));

    [Fact]
    public void CollectPaysOneDayOfClanIncomeOnce()
    {
        using GameSession game = new GameSession(w => w["user"]["last_clan_tax_timestamp"] = 2 * 86400);
        game.Run("open ClanWarMap", "wait 0.3");
        Assert.Equal(("1125", "7", true), (game.Text("IncomeGoldLabel"), game.Text("IncomeCrystalLabel"), Interactable(game, "CollectButton")));
        game.Run("click ClanWarMap.Collect", "wait 0.2");
        // Collecting adds the income once: 12000 + 1125 = 13125 gold and 150 + 7 = 157 crystals.
        // It then disables the button and sets the gold label to 0.
        Assert.Equal((13125, 157, false, "0"), (Player.Instance.Gold, Player.Instance.Crystals, Interactable(game, "CollectButton"), game.Text("IncomeGoldLabel")));
        game.Run("click ClanWarMap.Collect", "wait 0.2");
        // A second click pays nothing and shows no message.
        Assert.Equal((13125, false), (Player.Instance.Gold, game.Commands.Find("Message1").activeSelf));
    }

    /// <summary>
    /// At the same level 3, rank 2 earns less per day than rank 3: 1012 against 1125.
    /// </summary>
    [Theory]
    [InlineData(3, 3, "1125/day")]
    [InlineData(2, 3, "1012/day")]
    [InlineData(1, 1, "300/day")]
    public void RankBonusRaisesTheDaysGold(int rank, int level, string gold)
    {
        using GameSession game = new GameSession(w => (w["clan"]["rank"], w["clan"]["level"]) = (rank, level));
        game.Run("open ClanWarMap", "wait 0.3");
        Assert.Equal(gold, game.Text("IncomeGoldDay"));
    }

    /// <summary>
    /// Each expected string holds five parts split at '|'. In order they are: the description, the
    /// status text (empty when hidden), the start button (- when hidden, start, or start-disabled),
    /// the next battle button (hidden, open or locked), and whether the scores are shown. A * part
    /// is not checked.
    /// </summary>
    [Theory]
    [InlineData(true, 0, 0, false, "Looking for an opponent clan.|Waiting for an opponent|start-disabled|hidden|False")]
    [InlineData(true, 9, 1, false, "The war is being prepared. Battles open soon.||-|locked|True")]
    [InlineData(true, 9, 2, false, "The battles are open. Fight for your clan!||-|open|True")]
    [InlineData(true, 9, 2, true, "*||-|hidden|True")]
    [InlineData(true, 9, 3, true, "Start a clan war to fight another clan.||start|*|True")]
    [InlineData(false, 0, 0, false, "Start a clan war to fight another clan.|No clan war yet|start|hidden|False")]
    public void MapShowsTheWarsStage(bool active, int clan2, int phase, bool finished, string expected)
    {
        using GameSession game = new GameSession(w =>
            (w["clan_war"]["active"], w["clan_war"]["clan2"]["id"], w["clan_war"]["phase"], w["clan_war"]["finished"]) = (active, clan2, phase, finished));
        game.Run("open ClanWarMap", "wait 0.3");
        // Uses activeSelf, the object's own flag, not whether its parents are active.
        bool Shown(string name) => game.Commands.Find("ClanWarMap/" + name).activeSelf;
        // The start button counts as enabled only when its Image has no material; any material
        // marks it as start-disabled.
        string[] seen = { game.Text("DescriptionLabel"), Shown("ClanWarStatus") ? game.Text("ClanWarStatus") : "",
            !Shown("StartWarButton") ? "-" : game.Get<Image>("StartWarButton").material == null ? "start" : "start-disabled",
            !Shown("NextBattleButton") ? "hidden" : Interactable(game, "NextBattleButton") ? "open" : "locked", Shown("ClanWarScores").ToString() };
        // Zip pairs the parts in order, so the expected parts are compared one by one with the
        // entries of seen.
        foreach ((string want, string got) in expected.Split('|').Zip(seen)) if (want != "*") Assert.Equal(want, got);
    }

    [Fact]
    public void StartWarSearchesForLeadersOnly()
    {
        // A rank 1 member sees the button with a material on it. Clicking it only brings the
        // leader-only message and leaves the war inactive.
        using (GameSession member = NoWar(1))
        {
            member.Run("open ClanWarMap", "wait 0.3");
            Assert.Equal(("Start war", false), (member.Text("StartWarLabel"), member.Get<Image>("StartWarButton").material == null));
            member.Run("click ClanWarMap.StartWar", "wait 0.3");
            Assert.Equal(("Only the leader or a co-leader can start a clan war.", false), (member.Text("Message1/Message"), ClanWarController.Instance.Active));
        }
        using GameSession leader = NoWar(3);
        leader.Run("open ClanWarMap", "wait 0.3", "click ClanWarMap.StartWar", "wait 0.3");
        Assert.Equal((true, 0, "Waiting...", "Looking for an opponent clan."), (ClanWarController.Instance.Active, ClanWarController.Instance.ClanID2, leader.Text("StartWarLabel"), leader.Text("DescriptionLabel")));
        leader.Run("click ClanWarMap.StartWar");
        Assert.Equal("The search is running. Please wait.", leader.Text("DescriptionLabel"));

        // A server update that ends the war resets both the controller and the description, after
        // which the leader can start again.
        ServerController.Instance.Apply(SimpleJSON.JSONNode.Parse("{\"clan_war\":{\"active\":false,\"clan1\":{\"id\":7},\"clan2\":{\"id\":0}}}"));
        Assert.Equal((false, "Start a clan war to fight another clan."), (ClanWarController.Instance.Active, leader.Text("DescriptionLabel")));
        leader.Run("click ClanWarMap.StartWar", "wait 0.3");
        Assert.Equal((true, "Looking for an opponent clan."), (ClanWarController.Instance.Active, leader.Text("DescriptionLabel")));
    }
}
