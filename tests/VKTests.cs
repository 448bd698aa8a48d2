/*
 * Exercises VK sign-in through GameSession and the VK plugin, then drives the notice and yes/no
 * question boxes directly. Sign-in runs through the LoginVK command and is checked via
 * PlayerPrefs, the login label and the profile panel. A second session reusing the first one's
 * prefs file must start signed in. The queue tests build a bare inactive box with a Message text
 * and call component methods without a session.
 */
using com.calroRix.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// VK sign-in through the gateway stand-in, and the notice and question queues.
/// </summary>
public class VKTests
{
    /// <summary>
    /// Returns the label as it read before the click, so callers can compare it with the signed-in
    /// label.
    /// </summary>
    static string SignIn(GameSession game)
    {
        string before = game.Text("VKLoginLabel");
        game.Run("click Controllers.LoginVK false", "wait 0.3");
        return before;
    }

    [Fact]
    public void SignInStoresTheTokenAndShowsTheProfileUntilLogout()
    {
        using GameSession game = new GameSession();
        Assert.Equal("ВОЙТИ", SignIn(game));
        // The token is stored as is, while the user ID is stored encrypted and read back through
        // EasyDecrypt.
        Assert.Equal("stand-in-token-0001", PlayerPrefs.GetString("VKToken"));
        Assert.Equal("5550001", ServerController.Instance.EasyDecrypt(PlayerPrefs.GetString("vk_user_id")));
        Assert.Equal("ПРОФИЛЬ", game.Text("VKLoginLabel"));
        // The profile dump must carry an avatar, the display name and the user ID.
        string profile = game.Run("show VKProfile");
        Assert.Contains("Avatar: [", profile);
        Assert.Contains("\"Ivan Petrov\"", profile);
        Assert.Contains("\"5550001\"", profile);

        // Logout clears both keys to empty strings, restores the signed-out label and hides the
        // profile.
        game.Run("click Controllers.Logout");
        Assert.Equal(("", ""), (PlayerPrefs.GetString("vk_user_id"), PlayerPrefs.GetString("VKToken")));
        Assert.Equal("ВОЙТИ", game.Text("VKLoginLabel"));
        Assert.False(game.Commands.Find("VKProfile").activeSelf);
    }

    [Fact]
    public void InviteGoesToEachFriendAndEverySignInRunsOnce()
    {
        using GameSession game = new GameSession();
        // The first invite while signed out only signs in; the second sends the invites, one
        // completion per friend, three in all.
        string signIn = game.Logged("click Controllers.StartFriendsInvite", "wait 0.3");
        string invites = game.Logged("click Controllers.StartFriendsInvite", "wait 0.3");
        string again = game.Logged("click Controllers.LoginVK false", "wait 0.3");
        // Counts occurrences by splitting the log on the line, since a line found n times gives n
        // + 1 pieces.
        int Count(string log, string line) => log.Split(line).Length - 1;
        // A later LoginVK logs the profile exactly once, so each sign-in runs a single time.
        Assert.Equal((1, 3, 1), (Count(signIn, "\"first_name\""), Count(invites, "OnSendInviteEnd"), Count(again, "\"first_name\"")));
    }

    [Fact]
    public void SecondRunWithTheSamePrefsStartsSignedIn()
    {
        string prefs;
        using (GameSession first = new GameSession())
        {
            SignIn(first);
            // The prefs file outlives the first session and seeds the second one.
            prefs = first.PrefsFile;
        }
        using GameSession game = new GameSession(prefsFile: prefs);
        // The stored ID is restored as the number 5550001 before any sign-in command runs.
        Assert.Equal(5550001, VKSDKShell.Instance.UserVKId);
        Assert.Equal("ПРОФИЛЬ", game.Text("VKLoginLabel"));
        Assert.Contains("\"Ivan Petrov\"", game.Run("show VKProfile"));
        Assert.NotNull(game.Get<Image>("VKProfile/Avatar").sprite);
    }

    static (GameObject box, Text text) Box()
    {
        // Resets the engine loop so queue tests share no state with earlier sessions, then builds
        // a box holding a Message text, inactive so that showing it can be observed.
        EngineLoop.Reset();
        GameObject box = new GameObject("Box");
        Text text = new GameObject("Message").AddComponent<Text>();
        text.transform.SetParent(box.transform);
        box.SetActive(false);
        return (box, text);
    }

    [Fact]
    public void NoticesQueueAndHideAfterTheLastAndFailedRequestsBecomeNotices()
    {
        (GameObject box, Text text) = Box();
        VKNotificationUI notice = box.AddComponent<VKNotificationUI>();
        notice.message = text;
        // The first notice shows at once, and the second waits in the queue.
        notice.Notity("first");
        notice.Notity("second");
        Assert.Equal((true, "first"), (box.activeSelf, text.text));
        notice.onOkButton();
        Assert.Equal((true, "second"), (box.activeSelf, text.text));
        // OK on the last queued notice hides the box.
        notice.onOkButton();
        Assert.False(box.activeSelf);

        // A request that succeeds produces no notice, while an unknown method's error text is
        // routed to Notify and shown.
        VkApi.VkApiInstance.Call(new VKRequest { url = "groups.join?group_id=1", CallBackFunction = notice.Notify });
        Assert.False(box.activeSelf);
        VkApi.VkApiInstance.Call(new VKRequest { url = "wall.post", CallBackFunction = notice.Notify });
        Assert.Equal((true, "Unknown method: wall.post"), (box.activeSelf, text.text));
    }

    [Fact]
    public void QuestionsRunTheirCallbackThenShowTheNextOrHide()
    {
        (GameObject box, Text text) = Box();
        VKYesNoMessageBox question = box.AddComponent<VKYesNoMessageBox>();
        question.Message = text;
        List<string> log = new List<string>();
        // foreach gives each iteration its own q, so every callback logs its own question.
        foreach (string q in new[] { "Q1", "Q2" })
            question.Add(new YesNoTaskData { Message = q, OnYesButton = () => log.Add(q + " yes"), OnNoButton = () => log.Add(q + " no") });
        Assert.Equal((true, "Q1"), (box.activeSelf, text.text));
        // OK runs Q1's yes callback and shows Q2; Cancel then runs Q2's no callback and, with the
        // queue empty, hides the box.
        question.OkButtonClicked();
        Assert.Equal((true, "Q2"), (box.activeSelf, text.text));
        question.CancelButtonClicked();
        Assert.False(box.activeSelf);
        Assert.Equal(new[] { "Q1 yes", "Q2 no" }, log);
    }
}
