// Stand-in for the Facebook SDK (FB, FBResult; namespace Facebook): no Facebook service is reached.
// It keeps the signed-in state and the permissions granted at log-in, answers the graph paths the
// scripts ask for from that state, records and prints each feed post, and calls back at once.
using System.Collections.Generic;
using System.Linq;
using Facebook;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public enum HttpMethod { GET, POST, DELETE }
}

public class FBResult
{
    public FBResult(string text, string error) { Text = text; Error = error; }
    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    static readonly HashSet<string> granted = new HashSet<string>();
    /// <summary>The local player's profile as the stand-in answers it.</summary>
    public static string userId = "10001", userName = "Player";
    /// <summary>Whether the log-in dialog is accepted; a test may refuse it.</summary>
    public static bool acceptLogin = true;
    /// <summary>Every feed post, as its caption and description.</summary>
    public static readonly List<string> feeds = new List<string>();
    public static bool IsLoggedIn { get; private set; }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { onInitComplete(); }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (acceptLogin)
        {
            IsLoggedIn = true;
            foreach (string p in scope.Split(',')) granted.Add(p.Trim());
        }
        callback(acceptLogin ? new FBResult("{\"access_token\":\"local\"}", null) : new FBResult(string.Empty, "Login cancelled"));
    }

    public static void Logout() { IsLoggedIn = false; granted.Clear(); }

    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        if (!IsLoggedIn) { callback(new FBResult(string.Empty, "Not logged in")); return; }
        string path = query.Split('?')[0];
        if (path == "/me/permissions")
            callback(new FBResult("{\"data\":[" + string.Join(",", granted.Select(p => "{\"permission\":\"" + p + "\",\"status\":\"granted\"}")) + "]}", null));
        else if (path == "/me")
            callback(new FBResult(Newtonsoft.Json.JsonConvert.SerializeObject(new { id = userId, name = userName, picture = new { data = new { url = "file:///" + userId + ".png" } } }), null));
        else
            callback(new FBResult(string.Empty, "Unknown path " + path));
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        if (!IsLoggedIn) { callback(new FBResult(string.Empty, "Not logged in")); return; }
        feeds.Add(linkCaption + ": " + linkDescription);
        System.Console.WriteLine("Facebook: feed " + linkCaption + ": " + linkDescription);
        callback(new FBResult("{\"id\":\"" + feeds.Count + "\"}", null));
    }
}
