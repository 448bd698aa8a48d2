/*
 * Checks the trade event: selecting event 2 opens the trade window, the slider sets how much to
 * exchange, and PressExchange settles the player's balances. Tests read slider limits, window
 * labels and balances, with the world JSON setting level, gold and crystals before startup where
 * needed.
 */
using UnityEngine.UI;
using Xunit;

/// <summary>The trader: an exchange and the slider's limits.</summary>
public class TraderTests
{
    [Fact]
    public void ExchangeBuysCrystalsForGoldAndClosesTheWindow()
    {
        using GameSession game = new GameSession();
        // At 3 on the slider the cost reads 3000, so one crystal costs 1000 gold here.
        game.Run("click Controllers.SelectEvent 2", "set ExchangeSlider 3");
        Assert.Equal(("3000", "3"), (game.Text("TradeWindow/CurrentValue"), game.Text("TradeWindow/ResultLabel")));
        game.Run("click TradeWindow.PressExchange", "wait 0.2");
        // 12000 − 3000 = 9000 gold and 150 + 3 = 153 crystals; the event is then marked performed
        // and the window closes.
        Assert.Equal((9000, 153), (Player.Instance.Gold, Player.Instance.Crystals));
        Assert.True(WorldController.Instance.Events.Find(e => e.DynamicID == 2).Performed);
        Assert.False(game.Commands.Find("TradeWindow").activeSelf);
    }

    /// <summary>
    /// Gold mode caps at 10 or at what gold covers (4500 / 1000 gives 4); crystal mode, offered
    /// only from level 60, caps at 10 with results up to 3000, or at 3 crystals giving 900. At
    /// level 59 the crystal button is hidden, so the click leaves gold mode.
    /// </summary>
    [Theory]
    [InlineData(62, 12000, 150, false, 10, 10)]
    [InlineData(62, 4500, 150, false, 4, 4)]
    [InlineData(62, 12000, 150, true, 10, 3000)]
    [InlineData(62, 12000, 3, true, 3, 900)]
    [InlineData(59, 12000, 150, true, 10, 10)]
    public void SliderLimitIsTheEventsLimitOrWhatThePlayerCanPay(int level, int gold, int crystals, bool crystalMode, int max, int resultMax)
    {
        using GameSession game = new GameSession(w =>
        {
            w["user"]["level"] = level;
            w["user"]["gold"] = gold;
            w["user"]["gems"] = crystals;
        });
        game.Run("click Controllers.SelectEvent 2");
        Assert.Equal(level >= 60, game.Commands.Find("TradeWindow/CrystalButton").activeSelf);
        if (crystalMode) game.Run("click TradeWindow.SelectCrystals");
        Assert.Equal((max, resultMax), ((int)game.Get<Slider>("ExchangeSlider").maxValue, (int)game.Get<Slider>("ResultSlider").maxValue));
        // The slider is left untouched, so pressing exchange changes no balance and the window
        // stays open.
        game.Run("click TradeWindow.PressExchange", "wait 0.2");
        Assert.Equal((gold, crystals, true), (Player.Instance.Gold, Player.Instance.Crystals, game.Commands.Find("TradeWindow").activeSelf));
    }

    [Fact]
    public void ExchangeShortOfOneCrystalsGoldTellsHowMuchIsMissing()
    {
        using GameSession game = new GameSession(w => w["user"]["gold"] = 400);
        // Pressing exchange with 400 gold against a 1000-gold crystal reports 1000 − 400 = 600
        // missing.
        game.Run("click Controllers.SelectEvent 2", "click TradeWindow.PressExchange");
        Assert.Equal("Not enough gold: 600 more needed.", game.Text("Message1/Message"));
    }
}
