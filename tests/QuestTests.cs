/*
 * Tests the main tutorial's rewards and its end, the quest point timer, reputation levels, quest
 * lookup and the optional tutorials. Rewards are read from balance.json next to the test binaries,
 * so the checks follow the balance data. A few tests build only the controllers they need on a
 * reset engine instead of a full session.
 */
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The main tutorial's steps, the quest timer and reputation, and the optional tutorials.
/// </summary>
public class QuestTests
{
    /// <summary>
    /// Finds the tutorial entry whose ID equals step; First throws if balance.json has no such
    /// step.
    /// </summary>
    static JsonNode Reward(int step)
    {
        JsonNode balance = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "balance.json")));
        return balance["tutorial"].AsArray().First(t => (int)t["ID"] == step);
    }

    /// <summary>
    /// Checks that gold and crystals equal their values before the step plus that step's RewardGold
    /// and RewardGems.
    /// </summary>
    static void AssertPaid(int step, int gold, int gems)
    {
        Assert.Equal(gold + (int)Reward(step)["RewardGold"], Player.Instance.Gold);
        Assert.Equal(gems + (int)Reward(step)["RewardGems"], Player.Instance.Crystals);
    }

    [Fact]
    public void FinishedStepPaysItsRewardAndShowsTheNextStep()
    {
        using GameSession game = new GameSession(w => w["user"]["tutorial_step"] = 17);
        Assert.True(game.Commands.Find("Tutorial17").activeSelf);
        (int gold, int gems) = (Player.Instance.Gold, Player.Instance.Crystals);
        // Training the first hero is what completes step 17 here.
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "click Training1.Train", "click Training1.Select", "wait 0.2");
        AssertPaid(17, gold, gems);
        Assert.False(game.Commands.Find("Tutorial17").activeSelf);
        Assert.True(game.Commands.Find("Tutorial18").activeSelf);
    }

    [Fact]
    public void LastStepEndsTheTutorial()
    {
        using GameSession game = new GameSession(w => w["user"]["tutorial_step"] = 33);
        (int gold, int gems) = (Player.Instance.Gold, Player.Instance.Crystals);
        // Collect on the buildings window completes step 33, the last step.
        game.Run("click Controllers.SelectCity 1", "click BuildingsWindow.Collect", "wait 0.2");
        AssertPaid(33, gold, gems);
        Assert.False(TutorialController.InProgress);
        // Once the tutorial is over, show prints nothing for that step's window.
        Assert.Equal("", game.Run("show Tutorial33"));
        // Repeating the same action adds no second reward.
        game.Run("click Controllers.SelectCity 1", "click BuildingsWindow.Collect", "wait 0.2");
        Assert.Equal(gold + (int)Reward(33)["RewardGold"], Player.Instance.Gold);
    }

    [Fact]
    public void QuestTimerCountsToTheNextPointAndGivesTheFullCooldownOnAMultiple()
    {
        using GameSession game = new GameSession(w => w["user"]["last_quest_points_timestamp"] = 1800);
        // The returned values fit a 600 second period. At 1800, a whole multiple, the full 600
        // comes back. At 1300, which is 100 seconds into a period, 500 remain. 1200 is again a
        // multiple, so 600 comes back.
        OnlineBuffer.ServerTime = OnlineBuffer.Instance.LastQuestPointTime + 1800;
        Assert.Equal("GetQuestTimer returned 600\n", game.Run("click Controllers.GetQuestTimer"));
        OnlineBuffer.ServerTime = OnlineBuffer.Instance.LastQuestPointTime + 1300;
        Assert.Equal("GetQuestTimer returned 500\n", game.Run("click Controllers.GetQuestTimer"));
        OnlineBuffer.ServerTime = OnlineBuffer.Instance.LastQuestPointTime + 1200;
        Assert.Equal("GetQuestTimer returned 600\n", game.Run("click Controllers.GetQuestTimer"));
    }

    /// <summary>
    /// In group 1 the level steps up at 100, 500 and 1000. 1499 in group 2 is only Respect, and the
    /// unknown group 99 gives Neutral.
    /// </summary>
    [Theory]
    [InlineData(99, 1, Enums.Reputation.Neutral)]
    [InlineData(100, 1, Enums.Reputation.Friendly)]
    [InlineData(499, 1, Enums.Reputation.Friendly)]
    [InlineData(500, 1, Enums.Reputation.Respect)]
    [InlineData(999, 1, Enums.Reputation.Respect)]
    [InlineData(1000, 1, Enums.Reputation.Honorable)]
    [InlineData(1499, 2, Enums.Reputation.Respect)]
    [InlineData(5000, 99, Enums.Reputation.Neutral)]
    public void ReputationLevelsByShareOfTheGroupMaximum(int reputation, int group, Enums.Reputation level)
    {
        // Resets the engine and builds only BalanceController and QuestController on one object,
        // with no server or scene.
        EngineLoop.Reset();
        GameObject controllers = new GameObject("Controllers");
        controllers.AddComponent<BalanceController>();
        Assert.Equal(level, controllers.AddComponent<QuestController>().getReputation(reputation, group));
    }

    [Fact]
    public void GetQuestFindsTheQuestOfThatID()
    {
        EngineLoop.Reset();
        GameObject controllers = new GameObject("Controllers");
        controllers.AddComponent<BalanceController>();
        // getQuest(1, 102) returns the quest whose ID is 102.
        Assert.Equal(102, controllers.AddComponent<QuestController>().getQuest(1, 102).ID);
    }

    [Fact]
    public void OptionalTutorialStepsOnlyAtItsStepAndNeverRestarts()
    {
        using GameSession game = new GameSession(w => w["user"]["tutors_done"] = new JsonArray(7));
        AdditionalTutor tutor = AdditionalTutor.Instance;
        bool Shown(string hint) => game.Commands.Find(hint).activeSelf;
        // Neither call starts a tutorial: CollectTax here, and Build1 at step 2 before step 1.
        tutor.actionTutorial(AdditionalTutor.TutorialType.CollectTax, 1);
        tutor.actionTutorial(AdditionalTutor.TutorialType.Build1, 2);
        Assert.False(tutor.Running);
        // Once step 1 has started Build1, a later step is accepted and shows Build1Hint2.
        tutor.actionTutorial(AdditionalTutor.TutorialType.Build1, 1);
        tutor.actionTutorial(AdditionalTutor.TutorialType.Build1, 3);
        Assert.True(Shown("Build1Hint2"));
        // Cancelling at step 2 goes back to the first hint.
        tutor.checkTutorialCancel(AdditionalTutor.TutorialType.Build1, 2);
        Assert.True(Shown("Build1Hint1") && !Shown("Build1Hint2"));
        for (int step = 1; step <= 3; step++) tutor.actionTutorial(AdditionalTutor.TutorialType.Build1, step);
        // Running through steps 1 to 3 finishes Build1, hides the last hint and stops the tutor.
        Assert.False(tutor.Running || Shown("Build1Hint3"));
        game.Run("wait 0.2");
        // After the wait, reads the stored user straight from the server's login endpoint, to see
        // that the finished tutorial was added to tutors_done.
        string user = new HttpClient().GetStringAsync(ServerController.ServerURL + "login").Result;
        Assert.Equal("[7,5]", JsonNode.Parse(user)["user"]["tutors_done"].ToJsonString());
        // A finished tutorial does not start again at step 1.
        tutor.actionTutorial(AdditionalTutor.TutorialType.Build1, 1);
        Assert.False(tutor.Running);
    }

    [Fact]
    public void Train1EndsOnceFreeTrainingsRunOut()
    {
        using GameSession game = new GameSession();
        // Train1Hint3 stays after the first applied training. After the second it is gone and
        // LevelUp1Hint1 shows instead.
        Assert.Contains("Train1Hint3", game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "click Training1.Train", "click Training1.Select", "show Hints"));
        Assert.Contains("Train1Hint3", game.Run("click TrainingWindow.ApplyTraining", "wait 0.2", "show Hints"));
        string hints = game.Run("click TrainingWindow.ApplyTraining", "wait 0.2", "show Hints");
        Assert.DoesNotContain("Train1Hint", hints);
        Assert.Contains("LevelUp1Hint1", hints);
    }
}
