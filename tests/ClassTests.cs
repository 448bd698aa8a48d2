/*
 * Walks a hero through the class window: choosing a class card, buying it with crystals, what
 * happens when a branch has no next class, and the message shown when crystals are short.
 */
using TMPro;
using Xunit;

/// <summary>Class advancement (issue 8).</summary>
public class ClassTests
{
    /// <summary>
    /// Reads the class name on class card n.
    /// </summary>
    static string Card(GameSession game, int n) => game.Get<TextMeshProUGUI>("ClassCard" + n + "/ClassLabel").text;

    [Fact]
    public void EngageBuysTheChosenClassOnTheServer()
    {
        using GameSession game = new GameSession();
        game.Run("click HeroCard2.OnClick", "click ManagePanel.ClassUp");
        // The second hero starts as a Rogue. Card 1 costs 30 and card 2 costs 40.
        Assert.Equal(("Rogue", "Assassin", "Assassin", "30", "Trickster", "40"), (game.Text("ClassWindow/ClassLabel"), game.Text("NextClassLabel"),
            Card(game, 1), game.Text("ClassCard1/PriceLabel"), Card(game, 2), game.Text("ClassCard2/PriceLabel")));
        game.Run("click ClassCard2.Select");
        // Picking card 2 makes it the next class and moves the Shield marker under ShieldPoint2.
        Assert.Equal(("Trickster", "ShieldPoint2"), (game.Text("NextClassLabel"), game.Commands.Find("Shield").transform.parent.name));
        game.Run("click ClassWindow.Engage", "wait 0.3");
        // Engage pays card 2's price, so 150 - 40 = 110 crystals remain. It also sets sub class 22
        // and closes the window.
        Assert.Equal((110, 22, false), (Player.Instance.Crystals, Player.Instance.getHeroAtIndex(1).HeroSubClass, game.Commands.Find("ClassWindow").activeSelf));
    }

    [Fact]
    public void NextClassFollowsTheBranchAndLogsWhenThereIsNone()
    {
        using GameSession game = new GameSession(w => w["heroes"][0]["sub_class"] = 13);
        Branch branch = BalanceController.Instance.getBranch(1);
        // With GetNextClass(current, choice, out outOfId), class 0 with choice 1 gives 12, and
        // class 11 with choice 1 gives 14. Choice 2 from 11, and any choice from 13, give null
        // with outOfId set.
        Assert.Equal(12, (int)branch.GetNextClass(0, 1, out bool outOfId).ID);
        Assert.False(outOfId);
        Assert.Equal(14, (int)branch.GetNextClass(11, 1, out outOfId).ID);
        Assert.Null(branch.GetNextClass(11, 2, out outOfId));
        Assert.True(outOfId);
        Assert.Null(branch.GetNextClass(13, 0, out outOfId));
        Assert.True(outOfId);

        game.Run("click HeroCard2.OnClick", "click ManagePanel.ClassUp", "close ClassWindow");
        // Logged returns only the console text written during these commands. The first hero is at
        // class 13, where its branch has no next class.
        string console = game.Logged("click HeroCard1.OnClick", "click ManagePanel.ClassUp", "wait 0.2");
        // Splitting at the message gives one more piece than it has occurrences, so this expects
        // exactly two logs.
        Assert.Equal(2, console.Split("[client log 2] Class Not Finded: Out of Class ID").Length - 1);
        Assert.Equal(("Sigurd", "", false), (game.Text("ClassWindow/NameLabel"), game.Text("NextClassLabel"), game.Commands.Find("AdvanceButton").activeSelf));
        game.Run("click ClassWindow.Engage", "wait 0.2");
        // Engage with no next class changes nothing: 150 crystals remain and the sub class is
        // still 13.
        Assert.Equal((150, 13), (Player.Instance.Crystals, Player.Instance.getHeroAtIndex(0).HeroSubClass));
    }

    [Fact]
    public void EngageShortOfCrystalsTellsHowManyAreMissing()
    {
        using GameSession game = new GameSession(w => w["user"]["gems"] = 25);
        game.Run("click HeroCard2.OnClick", "click ManagePanel.ClassUp", "click ClassWindow.Engage", "wait 0.2");
        // With 25 crystals and the first card costing 30, 5 are missing. Nothing is spent and the
        // window stays open.
        Assert.Equal("Not enough crystals: 5 more needed.", game.Text("Message1/Message"));
        Assert.Equal((25, 0, true), (Player.Instance.Crystals, Player.Instance.getHeroAtIndex(1).HeroSubClass, game.Commands.Find("ClassWindow").activeSelf));
    }
}
