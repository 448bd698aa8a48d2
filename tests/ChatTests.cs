/*
 * Tests the chat client: sending a line through the chat window to the loopback server, merging
 * fetched messages, requests and invites into time-ordered feeds, cutting clan names, and the
 * pooled, scroll-limited member list. Only the first two tests run a GameSession. The others build
 * a bare ChatController or MemberList after EngineLoop.Reset and feed it parsed JSON.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChatTests
{
    /// <summary>
    /// Builds one message in the shape the server's ChatSend stores: a timestamp, the text and a
    /// user model for user 5, plus a clan model with id 9 only when a clan name is given.
    /// </summary>
    static string Message(double time, string text, string clan = null)
    {
        string clanModel = clan == null ? "" : ",\"clan_model\":{\"id\":9,\"name\":\"" + clan + "\",\"role\":1}";
        return "{\"timestamp\":" + time + ",\"message\":\"" + text + "\",\"user_model\":{\"id\":5,\"name\":\"Ulf\",\"league_id\":2}" + clanModel + "}";
    }

    static ChatController NewController()
    {
        EngineLoop.Reset();
        return new GameObject("Chat").AddComponent<ChatController>();
    }

    [Fact]
    public void SentLineShowsInItsChannel()
    {
        using GameSession game = new GameSession();
        game.Run("click Chat.MoveChatObject", "click ChatWindow.EnableGeneralChat", "click ChatWindow.EnterLine Hello clan wars");
        // The input clears as soon as the line is entered, before any reply. After 0.2 s the last
        // global message is the sent one, signed with the account's name.
        Assert.Equal(string.Empty, game.Get<InputField>("ChatInput").text);
        game.Run("wait 0.2");
        ChatController chat = ChatController.Instance;
        ChatMessage last = chat.GetGlobalMessageAtIndex(chat.GetGlobalCount() - 1);
        Assert.Equal(("Hello clan wars", "Ragnar"), (last.message, last.userName));
        Assert.Contains("\"Hello clan wars\"", game.Run("show GeneralList"));
    }

    [Fact]
    public void CardPastTheEndOfItsFeedKeepsWhatItShowed()
    {
        using GameSession game = new GameSession();
        game.Run("click Chat.MoveChatObject", "click ChatWindow.EnableClanChat");
        // Index GetClanCount is one past the last clan item, and the card keeps the text it
        // already showed.
        game.Get<ChatCard>("ClanCard#3").SetData(ChatController.Instance.GetClanCount());
        Assert.Equal("Everyone collect your clan tax.", game.Text("ClanCard#3/Message"));
    }

    [Fact]
    public void MessagesKeepTimeOrderAndComeOnceByTimestamp()
    {
        ChatController chat = NewController();
        JSONNode batch = JSONNode.Parse("[" + Message(300, "third") + "," + Message(100, "first") + "," + Message(200, "second") + "]");
        chat.UpdateGlobalMessage(batch);
        chat.UpdateGlobalMessage(batch);
        chat.UpdateCountryMessage(JSONNode.Parse("[" + Message(100, "a") + "," + Message(100, "same time") + "]"));
        // Out-of-order timestamps come out sorted and a repeated batch adds nothing. Two country
        // messages sharing timestamp 100 keep only one, and index 3, past the end, gives null.
        Assert.Equal(new[] { "first", "second", "third" },
            new[] { chat.GetGlobalMessageAtIndex(0).message, chat.GetGlobalMessageAtIndex(1).message, chat.GetGlobalMessageAtIndex(2).message });
        Assert.Equal(3, chat.GetGlobalCount());
        Assert.Equal(1, chat.GetCountryCount());
        Assert.Null(chat.GetGlobalMessageAtIndex(3));
    }

    [Fact]
    public void LongClanNamesAreCutForGeneralAndCountry()
    {
        ChatController chat = NewController();
        chat.UpdateGlobalMessage(JSONNode.Parse("[" + Message(1, "x", new string('a', 30)) + "," + Message(2, "y", new string('b', 25)) + "," + Message(3, "z") + "]"));
        // A 30-character clan name becomes its first 15 characters plus ..., while a 25-character
        // one stays whole. Without clan_model, ClanName is null and clanID is 0.
        Assert.Equal(new string('a', 15) + "...", chat.GetGlobalMessageAtIndex(0).ClanName);
        Assert.Equal(new string('b', 25), chat.GetGlobalMessageAtIndex(1).ClanName);
        Assert.Equal((null, 0), (chat.GetGlobalMessageAtIndex(2).ClanName, chat.GetGlobalMessageAtIndex(2).clanID));
    }

    [Fact]
    public void RequestsAndInvitesComeOnceByID()
    {
        ChatController chat = NewController();
        chat.UpdateClanMessage(JSONNode.Parse("[" + Message(50, "hi") + "]"));
        for (int i = 0; i < 2; i++)
        {
            chat.UpdateClanRequest(new List<ClanRequest> { new ClanRequest { ID = 1, sendTime = 10 }, new ClanRequest { ID = 2, sendTime = 70 } });
            chat.UpdateClanInvite(new List<ClanInvite> { new ClanInvite { ID = 1, sendTime = 20 } });
        }
        // Repeats add nothing, yet request 1 and invite 1 both stay, so IDs are matched per kind.
        // Sorted by time, the items are a request at 10, an invite at 20, the message at 50 and a
        // request at 70, giving types 3, 2, 0, 3.
        Assert.Equal(4, chat.GetClanCount());
        Assert.Equal(new[] { 3, 2, 0, 3 }, Enumerable.Range(0, 4).Select(i => chat.GetClanMessageAtIndex(i).type));
    }

    [Fact]
    public void MemberListPoolsCardsAndHoldsScrollLimits()
    {
        EngineLoop.Reset();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject card = new GameObject("Card");
        card.transform.SetParent(prefabs.transform);
        card.AddComponent<ListMember>();
        MemberList list = new GameObject("List").AddComponent<MemberList>();
        list.CardPrefab = card;
        list.SlideObject = new GameObject("Content");
        list.SlideArea = list.gameObject.AddComponent<ScrollRect>();
        list.SetParametersVertical(new Vector3(0, 40, 0), 20, 3);
        list.Load(10);
        list.Load(4);
        // Loading 4 after 10 keeps all ten cards and turns six off. Cards step down 20 from y 40,
        // so card 3 sits at 40 - 3 × 20 = -20.
        Assert.Equal(10, list.CardList.Count);
        Assert.Equal(4, list.CardList.Count(c => c.gameObject.activeSelf));
        Assert.Equal(new Vector3(0, -20, 0), list.CardList[3].transform.localPosition);

        Transform content = list.SlideObject.transform;
        list.SlideArea.velocity = new Vector2(0, 5);
        content.localPosition = new Vector3(0, 30, 0);
        // The limits fit a top of (count - 3) × 20, never below 0. With 4 cards, 30 is pulled back
        // to 20 and -3 is lifted to 0; with 2 cards even 15 goes back to 0.
        list.OnScroll(new Vector2(0, 1), 4);
        Assert.Equal(20f, content.localPosition.y);
        list.SlideArea.velocity = new Vector2(0, -5);
        content.localPosition = new Vector3(0, -3, 0);
        list.OnScroll(new Vector2(0, -1), 4);
        Assert.Equal(Vector3.zero, content.localPosition);
        list.Load(2);
        content.localPosition = new Vector3(0, 15, 0);
        list.OnScroll(new Vector2(0, 1), 2);
        Assert.Equal(Vector3.zero, content.localPosition);
    }
}
