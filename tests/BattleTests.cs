/*
 * Runs the client through city and event battles against the loopback server, then tests the fight
 * loop, the difficulty value, damage labels and profile stars on their own. Every GameSession test
 * starts from the same account, and its 12000 gold and 150 crystals appear in each expected total.
 * The isolated tests call EngineLoop.Reset first and build only the objects they need.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>City captures, event battles, the fight and the city window's refusals.</summary>
public class BattleTests
{

    [Fact]
    public void WinningACityCaptureCapturesItAndPaysItsReward()
    {
        using GameSession game = new GameSession();
        string window = game.Run("click Controllers.SelectCity 3", "show CityWindow");
        Assert.Contains("CityName: \"STONEBRIDGE\"", window);
        Assert.Contains("AttackPriceLabel: \"500\"", window);
        // City 3's window shows a 500 gold capture price. Attacking pays it at once, so the
        // balance falls from 12000 to 11500 before any fight.
        game.Run("click CityWindow.Attack", "wait 0.5");
        Assert.Equal(11500, Player.Instance.Gold);
        Assert.False(game.Active("MapCanvas"));
        Assert.Equal((3, 3), (game.Commands.Find("LeftPanel").transform.childCount, game.Commands.Find("RightPanel").transform.childCount));
        game.Run("wait 15");
        // The totals are 11500 + 600 gold and 150 + 3 crystals. The server's BattleFinish adds a
        // city's rewards only on a won city or riot battle, and sets its status to 1, which the
        // client shows as Captured.
        Assert.Equal(("+600", "+3"), (game.Text("BattleResult/RewardGold"), game.Text("BattleResult/RewardCrystal")));
        Assert.Equal((12100, 153, 15480), (Player.Instance.Gold, Player.Instance.Crystals, (int)OnlineBuffer.Instance.CurrentUserData.exp));
        Assert.Equal(BuildingStatus.Captured, WorldController.Instance.GetCity(3).Status);
        Assert.Contains("Stonebridge: Yours", game.Run("show MapCanvas"));
    }

    [Fact]
    public void WinningAnEventBattlePaysTheEventsReward()
    {
        using GameSession game = new GameSession();
        Assert.Contains("EventName: \"BANDIT CAMP\"", game.Run("click Controllers.SelectEvent 1", "show EventWindow"));
        game.Run("click EventWindow.Attack", "wait 15");
        Assert.Equal(("+200", "+1"), (game.Text("BattleResult/RewardGold"), game.Text("BattleResult/RewardCrystal")));
        // The bandit camp has no entry price, so the win alone moves gold from 12000 to 12200 and
        // crystals from 150 to 151.
        Assert.Equal((12200, 151), (Player.Instance.Gold, Player.Instance.Crystals));
    }

    /// <summary>
    /// The rows fit 1 + 4/3 of the enemy-to-own power ratio, capped at 5: 0.03 gives 1.04, 0.75
    /// gives 2, 3 gives 5 and 30 still gives 5. An empty NPC team gives 0. Values are compared to
    /// three decimals.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]
    [InlineData(0.03f, 1.04f)]
    [InlineData(0.75f, 2)]
    [InlineData(3, 5)]
    [InlineData(30, 5)]
    public void DifficultyIsEnemyPowerAgainstOursFromOneToFive(float ratio, float difficulty)
    {
        EngineLoop.Reset();
        OnlineBuffer buffer = new GameObject("Buffer").AddComponent<OnlineBuffer>();
        buffer.CurrentUserData.HeroesList.Add(new Hero { AttackPower = 100 });
        // A ratio of 0 adds no enemy at all, rather than one with zero power.
        if (ratio > 0) buffer.NPCTeam.Add(new Hero { AttackPower = 100 * ratio });
        Assert.Equal(difficulty, buffer.GetDifficultyValue(), 3);
    }

    [Theory]
    [InlineData(300, 3, "Not enough gold: 200 more needed.")]
    [InlineData(12000, 0, "Error in city data:3")]
    public void AttackIsRefusedWhenShortOfGoldOrWithoutEnemies(int gold, int enemies, string message)
    {
        using GameSession game = new GameSession(w =>
        {
            w["user"]["gold"] = gold;
            // Keeps only the first enemies NPCs of the third cities entry; 0 leaves the array
            // empty.
            w["cities"][2]["npcs"] = new JsonArray(w["cities"][2]["npcs"].AsArray().Take(enemies).Select(n => n.DeepClone()).ToArray());
        });
        game.Run("click Controllers.SelectCity 3", "click CityWindow.Attack", "wait 0.2");
        // 300 gold against the 500 price gives the 200 shortfall in the message. With 12000 gold
        // but no enemies, the refusal names the city instead.
        Assert.Equal(message, game.Text("Message1/Message"));
        // Either way no gold is taken, no battle starts and the city stays Avaliable.
        Assert.Equal((gold, false, BuildingStatus.Avaliable), (Player.Instance.Gold, MainController.InBattle, WorldController.Instance.GetCity(3).Status));
    }

    [Fact]
    public void TheLastIslandAsksFirstAndOnlyConfirmAttacks()
    {
        using GameSession game = new GameSession();
        game.Run("click Controllers.SelectCity 6", "click CityWindow.Attack");
        Assert.Equal("This is the last island. Attack it now?", game.Text("Message9/Message"));
        // Cancelling the question in message window 9 closes it without paying or starting a
        // battle. A second Attack asks again.
        game.Run("click CityWindow.CancelAttack", "wait 0.2");
        Assert.Equal((false, 12000, false), (game.Active("Message9"), Player.Instance.Gold, MainController.InBattle));
        game.Run("click CityWindow.Attack");
        Assert.True(game.Active("Message9"));
        // Only the confirm pays, here 5000 gold (12000 to 7000), and starts the battle.
        game.Run("click CityWindow.ConfirmAttack", "wait 0.2");
        Assert.Equal((7000, true), (Player.Instance.Gold, MainController.InBattle));
    }

    /// <summary>
    /// Sets up a city-3 battle with a 600 gold, 3 crystal reward directly, without the city window,
    /// and starts a one-on-one fight. Both AIs are returned so a test can read their health while
    /// the fight runs.
    /// </summary>
    static (HeroAI, HeroAI) Fight(Hero ours, Hero theirs)
    {
        List<HeroAI> team = new List<HeroAI> { new HeroAI(ours) }, enemies = new List<HeroAI> { new HeroAI(theirs) };
        MainController.CurrentBattle = BattleType.City;
        BattleController.Instance.SetCapturedCity(3);
        MainController.SetBattleReward(new Reward { Gold = 600, Crystals = 3 });
        StaticContent.Instance.ShowInterface(false);
        BattleController.Instance.BattleScreen.SetActive(true);
        BattleInterface.Instance.CreateProfiles(team, enemies);
        FightController.Instance.StartFight(team, enemies);
        return (team[0], enemies[0]);
    }

    [Fact]
    public void HigherAgilityCritsForDoubleAndTheFightEndsWhenASideIsDown()
    {
        using GameSession game = new GameSession();
        (HeroAI ours, HeroAI theirs) = Fight(new Hero { Agility = 30, AttackPower = 10, Health = 100 }, new Hero { Agility = 20, AttackPower = 5, Health = 40 });
        string hits = game.Run("wait 1.1", "show BattleScreen");
        // By 1.1 s each side has hit once. Ours took their attack of 5; theirs took 20, twice our
        // attack of 10.
        Assert.Equal((95f, 20f), (ours.Health, theirs.Health));
        Assert.Contains("DamageLabel: \"20\"", hits);
        Assert.Contains("DamageLabel: \"5\"", hits);
        // After another 0.3 s only the 20 label is still shown.
        string later = game.Run("wait 0.3", "show BattleScreen");
        Assert.Contains("DamageLabel: \"20\"", later);
        Assert.DoesNotContain("DamageLabel: \"5\"", later);
        game.Run("wait 1", "wait 0.2");
        // A second hit of 20 takes theirs from 20 to 0 with no further hit on ours. The won fight
        // shows the result, returns to the map, leaves battle and captures city 3.
        Assert.Equal((95f, 0f), (ours.Health, theirs.Health));
        Assert.Equal((true, false, true, false), (game.Active("BattleResult"), game.Active("BattleScreen"), game.Active("MapCanvas"), MainController.InBattle));
        Assert.Equal(BuildingStatus.Captured, WorldController.Instance.GetCity(3).Status);

        game.Run("close BattleResult");
        (ours, theirs) = Fight(new Hero { Agility = 10, AttackPower = 5, Health = 10 }, new Hero { Agility = 10, AttackPower = 10, Health = 100 });
        game.Run("wait 1.2");
        // With equal agility our 5 attack lands as plain damage (100 to 95), while their 10 takes
        // our 10 health to 0. A lost fight returns to the map with no result window.
        Assert.Equal((0f, 95f), (ours.Health, theirs.Health));
        Assert.Equal((false, false, true), (game.Active("BattleResult"), game.Active("BattleScreen"), game.Active("MapCanvas")));
    }

    [Fact]
    public void A3DDamageLabelRisesAndHides()
    {
        EngineLoop.Reset();
        GameObject label = new GameObject("DamageLabel");
        label.AddComponent<TextMesh>();
        label.AddComponent<MeshRenderer>();
        DamageLabel damage = label.AddComponent<DamageLabel>();
        (damage.Text3d, damage.currentType) = (true, MsgType.Crit);
        damage.SetText("40");
        // Eight 0.1 s frames (0.8 s) are enough for a crit label to finish and switch itself off;
        // its text stays 40.
        for (int frame = 0; frame < 8; frame++) EngineLoop.Step(0.1f);
        Assert.Equal(("40", false), (label.GetComponent<TextMesh>().text, label.activeSelf));
    }

    [Fact]
    public void StarsFillFromTheMiddleAndAreOnlyTurnedOn()
    {
        EngineLoop.Reset();
        BattleProfile profile = new GameObject("Profile").AddComponent<BattleProfile>();
        for (int i = 0; i < 6; i++)
        {
            profile.Stars.Add(new GameObject("Star"));
            profile.Stars[i].SetActive(false);
        }
        // With six stars, n stars take the n middle slots: 1 gives slot 3, 3 gives slots 2 to 4
        // and 6 gives all. A count of 0, or more than the six slots, gives none.
        Assert.Equal(new[] { 3 }, profile.GetStarsCount(1));
        Assert.Equal(new[] { 2, 3, 4 }, profile.GetStarsCount(3));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, profile.GetStarsCount(6));
        Assert.Empty(profile.GetStarsCount(0));
        Assert.Empty(profile.GetStarsCount(7));
        profile.SetStars(3);
        profile.SetStars(1);
        // SetStars(1) after SetStars(3) turns slot 3 on again but leaves 2 and 4 on.
        Assert.Equal(new[] { 2, 3, 4 }, Enumerable.Range(0, 6).Where(i => profile.Stars[i].activeSelf));
    }
}
