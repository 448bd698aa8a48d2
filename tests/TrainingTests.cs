/*
 * Checks hero training through GameSession: a hero card opens the training window, a tier button
 * picks the difficulty set, and Train then Select on a slot chooses a training before
 * ApplyTraining. Assertions read the first roster hero's stats, the free-training count, the
 * player's points and balances, and window labels after a short wait.
 */
using UnityEngine.UI;
using Xunit;

/// <summary>Hero training (issue 9).</summary>
public class TrainingTests
{
    /// <summary>
    /// Roster index 0 is the hero whose stats every test reads.
    /// </summary>
    static Hero Sigurd => Player.Instance.getHeroAtIndex(0);

    [Fact]
    public void ApplyRaisesTheStatOnTheServerAndSpendsAFreeTraining()
    {
        using GameSession game = new GameSession();
        // Training 2 is both trained and selected before its name and +1 bonus are checked.
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "click Training2.Train", "click Training2.Select");
        Assert.Equal(("Rope Climbing", "+1", "25"), (game.Text("TrainingWindow/TrainingLabel"), game.Text("TrainingWindow/Bonus2Label"), game.Text("TrainingWindow/AgLabel")));
        game.Run("click TrainingWindow.ApplyTraining", "wait 0.3");
        // Applying raises Agility 25 → 26, updates the label, leaves one free training and shows
        // 40 of 60 points.
        Assert.Equal((26, 1, "26", "40/60"), (Sigurd.Agility, BalanceController.FreeTrainCount, game.Text("TrainingWindow/AgLabel"), game.Text("TrainingWindow/TrainPointsLabel")));
    }

    [Fact]
    public void TrainingsAboveThePlayersLevelAreLockedAndRefused()
    {
        using GameSession game = new GameSession(w => w["user"]["level"] = 60);
        // At level 60, training 18 is the last unlocked one, and both 19 and index 0 are refused.
        Assert.True(TrainingController.Instance.IsTrainingUnlocked(18));
        Assert.False(TrainingController.Instance.IsTrainingUnlocked(19));
        Assert.False(TrainingController.Instance.IsTrainingUnlocked(0));
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "click TrainingWindow.SetHard");
        // Training 18 in the hard tier is drawn as normal, while training 20 in the ultra tier is
        // drawn disabled.
        Assert.Equal("training_normal", game.Get<Image>("Training18").sprite.name);
        game.Run("click TrainingWindow.SetUltra", "click Training19.Train", "click Training19.Select");
        Assert.Equal("training_disabled", game.Get<Image>("Training20").sprite.name);
        // Applying locked training 19 is refused without any message: Strength stays 60 and both
        // free trainings remain.
        game.Run("click TrainingWindow.ApplyTraining", "wait 0.3");
        Assert.Equal((60, 2, false), (Sigurd.Strength, BalanceController.FreeTrainCount, game.Commands.Find("Message1").activeSelf));
    }

    [Fact]
    public void ProfileChangeWithNoTrainingSelectedRefreshesWithoutError()
    {
        using GameSession game = new GameSession();
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "click TrainingWindow.SetMedium");
        // Logging in again refreshes the profile while the medium tier has nothing selected; the
        // log captured during the wait must hold no exception.
        ServerController.Instance.LoginGameService();
        Assert.DoesNotContain("Exception", game.Logged("wait 0.3"));
    }

    [Theory]
    [InlineData(2, false, 40, 12000, 150, 1)]
    [InlineData(0, true, 38, 11800, 149, 0)]
    public void FreeTrainingsComeBeforePaidOnes(int free, bool paidShown, int points, int gold, int crystals, int freeLeft)
    {
        using GameSession game = new GameSession(w => w["user"]["free_trainings"] = free);
        game.Run("click HeroCard1.OnClick", "click ManagePanel.ToTraining", "click TrainingWindow.SetMedium", "click Training7.Train", "click Training7.Select");
        Assert.Equal(paidShown, game.Commands.Find("PaidPanel").activeSelf);
        game.Run("click TrainingWindow.ApplyTraining", "wait 0.3");
        Assert.Equal((62, points, gold, crystals, freeLeft), (Sigurd.Strength, Player.Instance.TrainingPoints, Player.Instance.Gold, Player.Instance.Crystals, BalanceController.FreeTrainCount));
    }
}
