// Stand-in for the VK API gateway plugin (com.calroRix.VkUnityPlugin: VkApi, VKRequest): only the
// members this project calls. Not the plugin's code. Sign-in and API answers come from VkApi/vk.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
    public class VkSettings
    {
        public bool forceOAuth;
    }

    public class VKToken
    {
        public string user_id = "0";
        public string access_token = "";
    }

    public class VKError
    {
        public string error_msg;
    }

    public class VKRequest
    {
        public string url;
        public Action<VKRequest> CallBackFunction;
        public string response;
        public VKError error = new VKError();
    }

    public class VkApi
    {
        const string TokenKey = "vkapi_token";
        static VKToken token;
        static int lastRequestId;

        public static VkSettings VkSetts = new VkSettings();
        public static VkApi VkApiInstance { get; private set; } = new VkApi();

        public event Action LoggedIn;

        // Before any sign-in in this run, the token remembered in PlayerPrefs, or an empty one.
        public static VKToken CurrentToken
        {
            get
            {
                if (token != null) return token;
                token = new VKToken();
                string saved = PlayerPrefs.GetString(TokenKey, "");
                if (saved.Length > 0)
                {
                    using JsonDocument doc = JsonDocument.Parse(saved);
                    token.user_id = doc.RootElement.GetProperty("user_id").GetString();
                    token.access_token = doc.RootElement.GetProperty("access_token").GetString();
                }
                return token;
            }
        }

        internal static void ResetState()
        {
            token = null;
            lastRequestId = 0;
            VkSetts = new VkSettings();
            VkApiInstance = new VkApi();
        }

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "VkApi"); } }

        static JsonElement Account()
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder, "vk.json")));
            return doc.RootElement.Clone();
        }

        public void Login()
        {
            JsonElement account = Account();
            token = new VKToken
            {
                user_id = account.GetProperty("user_id").GetString(),
                access_token = account.GetProperty("access_token").GetString()
            };
            PlayerPrefs.SetString(TokenKey, JsonSerializer.Serialize(new Dictionary<string, string>
            {
                ["user_id"] = token.user_id, ["access_token"] = token.access_token
            }));
            LoggedIn?.Invoke();
        }

        public void Logout()
        {
            token = new VKToken();
            PlayerPrefs.DeleteKey(TokenKey);
        }

        public void Call(VKRequest request)
        {
            string url = request.url ?? "";
            int q = url.IndexOf('?');
            string method = q < 0 ? url : url.Substring(0, q);
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (q >= 0)
                foreach (string pair in url.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    args[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }

            JsonElement account = Account();
            string userId = account.GetProperty("user_id").GetString();
            object answer;
            switch (method)
            {
                case "users.get":
                    string ids = args.TryGetValue("user_ids", out string given) && given.Length > 0 ? given : CurrentToken.user_id;
                    // Unlike the VK API, which answers for every existing user asked for, only ids
                    // equal to the user_id in vk.json get an entry, so asking for anyone else
                    // gives an empty list; photo_100 is a local blank.png file URI.
                    answer = ids.Split(',').Where(id => id.Trim() == userId).Select(id => new Dictionary<string, object>
                    {
                        ["id"] = long.Parse(userId),
                        ["first_name"] = account.GetProperty("first_name").GetString(),
                        ["last_name"] = account.GetProperty("last_name").GetString(),
                        ["photo_100"] = new Uri(Path.Combine(Folder, "blank.png")).AbsoluteUri
                    }).ToList();
                    break;
                case "friends.get":
                    List<long> friends = account.GetProperty("friends").EnumerateArray().Select(f => f.GetInt64()).ToList();
                    answer = new Dictionary<string, object> { ["count"] = friends.Count, ["items"] = friends };
                    break;
                case "apps.sendRequest":
                    // The VK API returns an id it assigns; here ids just count up from 1, and
                    // ResetState sets the count back to 0.
                    answer = ++lastRequestId;
                    break;
                case "groups.join":
                    answer = 1;
                    break;
                default:
                    answer = null;
                    break;
            }
            if (request.error == null) request.error = new VKError();
            if (answer == null)
            {
                request.response = "";
                request.error.error_msg = "Unknown method: " + method;
            }
            else
            {
                request.response = JsonSerializer.Serialize(new Dictionary<string, object> { ["response"] = answer });
                request.error.error_msg = null;
            }
            request.CallBackFunction?.Invoke(request);
        }
    }
}
