/*
 * Links the game to a VK account: it logs in through VkApi, keeps the user id and token in fields
 * and PlayerPrefs, and fetches the profile avatar, friend invites and group joins. Each VK call is
 * a VKRequest passed to VkApi.Call, and its response comes back in the method named by
 * CallBackFunction. The avatar path is LoadAvatar, then PreLoader, then the LoadAvatar coroutine,
 * then VKWindow. The invite path is StartFriendsInvite, then GetFriends, then FriendsParsing
 * filling FriendsIds, then SendInvites. Start restores a saved login, and Logout clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using com.calroRix.VkUnityPlugin;

public class VKSDKShell : MonoBehaviour
{
    /// <summary>
    /// Zero means no user; OnLoginCompleted sets it and Logout resets it.
    /// </summary>
    public int UserVKId = 0;
    /// <summary>
    /// Also saved under "VKToken"; StartFriendsInvite treats 10 or fewer characters as not logged
    /// in.
    /// </summary>
    public string Token = string.Empty;
    public Text LoginButton;

    /// <summary>
    /// Assigned in Awake; a later instance overwrites it.
    /// </summary>
    public static VKSDKShell Instance;

    /// <summary>
    /// Filled by FriendsParsing and read by SendInvites.
    /// </summary>
    List<int> FriendsIds = new List<int>();

    /// <summary>
    /// Set through SetJoinType; it picks which group id JoinInGroup sends.
    /// </summary>
    bool InHeroRushGroup = false;

    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // An empty stored id, as Logout writes, counts as logged out.
        if (PlayerPrefs.HasKey("vk_user_id") && PlayerPrefs.GetString("vk_user_id").Length > 0)
        {
            string _data = PlayerPrefs.GetString("vk_user_id");
            // The id was stored through EasyCrypt in OnLoginCompleted, so it must go through
            // EasyDecrypt before parsing; int.Parse throws if the result is not a number.
            string _uncodeData = ServerController.Instance.EasyDecrypt(_data);
            UserVKId = int.Parse(_uncodeData);
            Token = PlayerPrefs.GetString("VKToken", string.Empty);
            LoginButton.text = "ПРОФИЛЬ";
            // The query uses VkApi.CurrentToken.user_id, not UserVKId.
            LoadAvatar();
        }
        else
        {
            LoginButton.text = "ВОЙТИ";
        }
    }

    public void LoginVK(bool WithRelogin)
    {
        VkApi.VkSetts.forceOAuth = false;
        // LoggedIn holds one handler of this class at a time: the one for this call.
        VkApi.VkApiInstance.LoggedIn -= OnLoginCompleted;
        // Removing a handler that was never added does nothing, so both removals are harmless on
        // the first call.
        VkApi.VkApiInstance.LoggedIn -= Relogin;
        if (!WithRelogin)
            VkApi.VkApiInstance.LoggedIn += OnLoginCompleted;
        else
            VkApi.VkApiInstance.LoggedIn += Relogin;
        // Completion goes to OnLoginCompleted, or to Relogin when WithRelogin is true.
        VkApi.VkApiInstance.Login();
    }

    /// <summary>
    /// Takes the first user of the users.get reply, downloads its photo_100 image and hands
    /// VKWindow the sprite, "first last" name and id.
    /// </summary>
    public IEnumerator LoadAvatar(VKRequest Responce)
    {
        LogController.Log(Responce.response, LogController.LogType.Warning);
        JSONNode Res = JSONNode.Parse(Responce.response);
        Res = Res["response"][0];
        LogController.Log(Res["photo_100"], LogController.LogType.Warning);
        WWW www = new WWW((string)Res["photo_100"]);
        // Waits until the image download finishes before reading the texture.
        yield return www;
        // The rect spans the whole texture, and the pivot sits at its bottom-left corner.
        VKWindow.Instance.Set(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0)), (string)Res["first_name"] + " " + (string)Res["last_name"], (string)Res["id"]);
    }

    /// <summary>
    /// The call returns at once; the reply arrives in PreLoader.
    /// </summary>
    public void LoadAvatar()
    {
        VKRequest request = new VKRequest
        {
            url = "users.get?user_ids=" + VkApi.CurrentToken.user_id + "&fields=photo_100",
            CallBackFunction = PreLoader
        };
        VkApi.VkApiInstance.Call(request);
    }

    public void PreLoader(VKRequest Responce)
    {
        // Callbacks are plain methods, so a coroutine is started to wait for the image.
        StartCoroutine(LoadAvatar(Responce));
    }

    public void Logout()
    {
        // The finally block clears local state even if VkApi.Logout throws; the exception still
        // propagates afterwards.
        try
        {
            VkApi.VkApiInstance.Logout();
        }
        finally
        {
            // Empty strings are written rather than deleting the keys, and Start's length check
            // reads them as logged out.
            PlayerPrefs.SetString("vk_user_id", string.Empty);
            PlayerPrefs.SetString("VKToken", string.Empty);
            UserVKId = 0;
            Token = string.Empty;
            LoginButton.text = "ВОЙТИ";
            Interface.Instance.CloseVKProfile();
        }
    }

    public void StartFriendsInvite()
    {
        LogController.Log("Invite start", LogController.LogType.Info);
        if (Token.Length > 10)
            StartCoroutine(GetFriends());
        else
        {
            // After this login, Relogin runs and GetFriends is not started.
            LoginVK(true);
        }
    }

    /// <summary>
    /// Only sends the request and ends; the work continues in FriendsParsing.
    /// </summary>
    public IEnumerator GetFriends()
    {
        LogController.Log("GetFriends", LogController.LogType.Info);
        VKRequest request = new VKRequest
        {
            url = "friends.get?order=random",
            CallBackFunction = FriendsParsing
        };
        VkApi.VkApiInstance.Call(request);
        yield break;
    }

    public void FriendsParsing(VKRequest Responce)
    {
        JSONNode _FriendsIds = JSONNode.Parse(Responce.response);
        FriendsIds.Clear();
        // Reads "items" under the root's first child; a reply like {"response":{"items":[5,7]}}
        // gives FriendsIds [5,7].
        for (int i = 0; i < _FriendsIds[0]["items"].Count; i++)
            FriendsIds.Add(_FriendsIds[0]["items"][i].AsInt);
        LogController.Log("Friends parsed - " + FriendsIds.Count, LogController.LogType.Info);
        StartCoroutine(SendInvites());
    }

    public IEnumerator SendInvites()
    {
        // All requests go out back to back, without waiting for replies; each reply reaches
        // OnSendInviteEnd.
        foreach (int friendId in FriendsIds)
        {
            VKRequest request = new VKRequest
            {
                url = "apps.sendRequest?user_id=" + friendId + "&text=Мне нужна твоя помощь!&type=request&name=HeroRush&key=HeroRush&access_token=" + VkApi.CurrentToken.access_token,
                CallBackFunction = OnSendInviteEnd
            };
            VkApi.VkApiInstance.Call(request);
            LogController.Log("Send request", LogController.LogType.Info);
        }
        yield break;
    }
    public void OnSendInviteEnd(VKRequest Responce)
    {
        LogController.Log(Responce.response, LogController.LogType.Warning);
        LogController.Log("OnSendInviteEnd", LogController.LogType.Info);
    }

    public void Relogin()
    {
        // Saves the VK login first, then marks the server user as VK and starts the game-service
        // login.
        OnLoginCompleted();
        ServerController.Instance.VKUser = true;
        ServerController.Instance.LoginGameService();
    }

    public void OnLoginCompleted()
    {
        var token = VkApi.CurrentToken;
        // Convert.ToInt32 throws on non-numeric text; a non-positive id skips saving, but
        // LoadAvatar still runs.
        int userId = System.Convert.ToInt32(token.user_id);
        if (userId > 0)
        {
            Token = token.access_token;
            UserVKId = userId;
            PlayerPrefs.SetString("VKToken", Token);
            // Only the id is encrypted; the token is stored as is.
            string EncStr = ServerController.Instance.EasyCrypt(UserVKId.ToString());
            PlayerPrefs.SetString("vk_user_id", EncStr);
            LoginButton.text = "ПРОФИЛЬ";
        }
        LoadAvatar();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
        }
    }

    public void SetJoinType(bool Act)
    {
        InHeroRushGroup = Act;
    }

    public void JoinInGroup()
    {
        VKRequest request = new VKRequest
        {
            url = "groups.join?group_id=" + (InHeroRushGroup? "124924523" : "78616012"),
            CallBackFunction = OnJoinFinished
        };
        VkApi.VkApiInstance.Call(request);
        // The dialog closes right after sending, before the reply arrives.
        Interface.Instance.CloseJoinInClanVK();
    }

    public void OnJoinFinished(VKRequest Responce)
    {
        LogController.Log("JOIN! - " + Responce.response, LogController.LogType.Warning);
    }

    public void OnComplateInit()
    {
        LogController.Log("VK Init Done.", LogController.LogType.Info);
    }
}
