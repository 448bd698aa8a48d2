/*
 * Checks single components and plain data classes on objects made in a fresh engine, with no
 * server or scene. It covers screen fitting by aspect ratio, fill bar material values, the
 * scrolling text list, raid hero sorting, team power, the default user name and post source
 * parsing.
 */
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rules of the small parts, each on its own objects in a fresh engine.
/// </summary>
public class SmallPartsTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts on a reset engine.
    /// </summary>
    public SmallPartsTests()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// ScreenFit is given positions for 16:10 and 16:9 and a 16:9 scale. At 5:3 it places the
    /// object at (10 + 30) / 2 = 20 and scales it by (1 + 1.5) / 2 = 1.25 and (1 + 1.2) / 2 = 1.1.
    /// At 16:10 it keeps scale 1.
    /// </summary>
    [Theory]
    [InlineData(1280, 800, 10, 10, 1, 1)]         // 16:10
    [InlineData(1280, 768, 20, 20, 1.25f, 1.1f)]  // 5:3, y unset: midpoints
    [InlineData(1280, 720, 30, 30, 1.5f, 1.2f)]   // 16:9
    public void ScreenFitPlacesAndScalesByAspect(int width, int height, float x, float y, float sx, float sy)
    {
        Screen.width = width;
        Screen.height = height;
        ScreenFit fit = new GameObject("Fit").AddComponent<ScreenFit>();
        fit.Position16_10 = new Vector2(10, 10);
        fit.Position16_9 = new Vector2(30, 30);
        fit.Scale16_9 = new Vector2(1.5f, 1.2f);
        fit.ReScale = true;
        // One engine step lets the component apply the fit.
        EngineLoop.Step(0.1f);
        Assert.Equal(new Vector3(x, y, 0), fit.transform.localPosition);
        Assert.Equal(new Vector3(sx, sy, 1), fit.transform.localScale);
        // Puts the screen back to 1280 by 800 for later tests.
        Screen.width = 1280;
        Screen.height = 800;
    }

    [Fact]
    public void FillBarClampsItsOwnMaterialOnlyAfterStart()
    {
        GameObject bar = new GameObject("Bar");
        SpriteRenderer renderer = bar.AddComponent<SpriteRenderer>();
        FillBar fill = bar.AddComponent<FillBar>();
        // Before the first step has run Start, SetFill leaves CurFill at 0.
        fill.SetFill(0.5f);
        Assert.Equal(0f, fill.CurFill);
        EngineLoop.Step(0.1f);
        // After Start, the fill is clamped to the range 0 to 1 and written to the renderer
        // material's _Fill.
        fill.SetFill(1.7f);
        Assert.Equal(1f, fill.CurFill);
        Assert.Equal(1f, renderer.material.GetFloat("_Fill"));
        fill.SetFill(-2f);
        Assert.Equal(0f, renderer.material.GetFloat("_Fill"));
        fill.SetOpacity(0.3f);
        Assert.Equal(0.3f, renderer.material.GetFloat("_Opacity"));
        fill.SetColor(Color.grey);
        Assert.Equal(Color.grey, renderer.color);
    }

    [Fact]
    public void TextListListsItsCountAndIgnoresOnePressAfterAScroll()
    {
        new GameObject("Events").AddComponent<EventSystem>();
        GameObject prefabs = new GameObject("Prefabs");
        // The prefab sits under an inactive parent. The list object stays inactive until all its
        // fields are set, so it starts only after activation.
        prefabs.SetActive(false);
        GameObject card = new GameObject("Card");
        card.transform.SetParent(prefabs.transform);
        card.AddComponent<ListMember>();
        ((RectTransform)card.transform).sizeDelta = new Vector2(100, 18);
        GameObject listObject = new GameObject("List");
        listObject.SetActive(false);
        TextList list = listObject.AddComponent<TextList>();
        list.CardPrefab = card;
        list.SlideObject = new GameObject("Content");
        list.SlideObject.transform.SetParent(listObject.transform);
        list.SlideArea = listObject.AddComponent<ScrollRect>();
        List<object> pressed = new List<object>();
        // The list asks getMemberCount for the number of cards and reports presses through
        // onMemberPress.
        list.getMemberCount = () => 5;
        list.onMemberPress = pressed.Add;
        listObject.SetActive(true);
        EngineLoop.Step(0.1f);
        Assert.Equal(5, list.CardList.Count);

        // Scrolling with some velocity from far past the end moves the content back to the last
        // rows.
        list.SlideObject.transform.localPosition = new Vector3(0, 500, 0);
        list.SlideArea.velocity = new Vector2(0, 10);
        list.OnScroll(new Vector2(0, 1));
        Assert.Equal(40f, list.SlideObject.transform.localPosition.y); // 2 rows past the 3 visible, 20 apart

        // Puts the mouse over the second card. The first press after a scroll is ignored, and the
        // second reaches onMemberPress with that card.
        Input.mousePosition = list.CardList[1].transform.position;
        list.OnPress();
        Assert.Empty(pressed);
        list.OnPress();
        Assert.Equal(new object[] { list.CardList[1] }, pressed);
    }

    [Fact]
    public void PersonalRaidUserSortsStrongestFirstWithinItsCount()
    {
        // There is room for 3 heroes, so a fourth addUnit throws IndexOutOfRangeException.
        PersonalRaidUser user = new PersonalRaidUser().setHeroesCount(3);
        user.addUnit(new Hero { ID = 1, AttackPower = 10 });
        user.addUnit(new Hero { ID = 2, AttackPower = 30 });
        user.addUnit(new Hero { ID = 3, AttackPower = 20 });
        Assert.Throws<System.IndexOutOfRangeException>(() => user.addUnit(new Hero()));
        // sortHeores orders heroes by AttackPower from high to low: 30, 20, 10 gives IDs 2, 3, 1.
        user.sortHeores();
        Assert.Equal(new[] { 2, 3, 1 }, new[] { user.getUnit(0).ID, user.getUnit(1).ID, user.getUnit(2).ID });
    }

    [Fact]
    public void TeamPowerRoundsEachHero()
    {
        UserData data = new UserData();
        data.HeroesList.Add(new Hero { AttackPower = 1.5f });
        data.HeroesList.Add(new Hero { AttackPower = 1.5f });
        data.HeroesList.Add(new Hero { AttackPower = 2.4f });
        // Each power is rounded on its own, giving 2 + 2 + 2 = 6, whereas rounding the sum 5.4
        // would give 5.
        Assert.Equal(6, data.GetTeamPower());
    }

    [Fact]
    public void PublicUserNameFallsBackToPlayer()
    {
        PublicUser user = new PublicUser();
        // An unset, empty or null name reads back as Player.
        Assert.Equal("Player", user.UserName);
        user.UserName = "Bjorn";
        Assert.Equal("Bjorn", user.UserName);
        user.UserName = "";
        Assert.Equal("Player", user.UserName);
        user.UserName = null;
        Assert.Equal("Player", user.UserName);
    }

    [Fact]
    public void PostSourceDeserializesItsThreeFields()
    {
        // Deserialize reads platform, type and data. A missing key leaves null, and a non-string
        // value throws InvalidCastException.
        VKPostSource post = VKPostSource.Deserialize(new Dictionary<string, object> { { "platform", "android" }, { "type", "photo" }, { "data", "x.png" } });
        Assert.Equal(("android", "photo", "x.png"), (post.platform, post.type, post.data));
        Assert.Null(VKPostSource.Deserialize(new Dictionary<string, object> { { "type", "t" } }).data);
        Assert.Throws<System.InvalidCastException>(() => VKPostSource.Deserialize(new Dictionary<string, object> { { "data", 5 } }));
    }
}
