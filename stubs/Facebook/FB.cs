// Stand-in for the Facebook Unity SDK (FB, FBResult, Facebook.HttpMethod, Facebook.OGActionType): signs in the user named by FB_USER, answers Graph requests from that id, logs dialogs.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { Send, AskFor, Turn }
    public delegate void FacebookDelegate(FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
}

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }
    public Texture2D Texture { get; private set; }

    public FBResult(string text, string error = null, Texture2D texture = null)
    {
        Text = text;
        Error = error;
        Texture = texture;
    }
}

public static class FB
{
    static string standInUser;
    static int requests;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    // Test hook: the user FB.Login signs in; unset, the FB_USER environment variable; empty refuses the login.
    public static string StandInUser
    {
        get { return standInUser ?? Environment.GetEnvironmentVariable("FB_USER") ?? ""; }
        set { standInUser = value; }
    }

    // Test hook: signed out, StandInUser back to FB_USER, no answer pending.
    public static void StandInReset()
    {
        standInUser = null;
        IsLoggedIn = false;
        UserId = "";
        requests = 0;
    }

    /// <summary>
    /// onHideUnity and authResponse are ignored, and onInitComplete runs one frame later with
    /// nothing set up, unlike the SDK's real initialisation.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        Debug.Log("[FB] Init");
        Engine.NextFrame(() => { Debug.Log("[FB] Init done"); if (onInitComplete != null) onInitComplete(); });
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        Debug.Log("[FB] Login (" + scope + ")");
        // Unlike the SDK, no login dialog opens: the scope is only logged, and whatever
        // StandInUser names is signed in.
        Engine.NextFrame(() =>
        {
            string user = StandInUser;
            IsLoggedIn = user != "";
            UserId = user;
            Answer("Login", callback, IsLoggedIn
                ? new FBResult(Json("is_logged_in", true, "user_id", user))
                : new FBResult("", "Login refused: no Facebook user (FB_USER is empty)"));
        });
    }

    // "/<id or me>[?fields=...]": the profile, named by its id (fields=picture adds the picture's url); "<id>/friends":
    // no friends; "<id>/picture": a placeholder picture (Texture set). An optional "vX.Y/" version prefix is skipped.
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        Debug.Log("[FB] API " + method + " " + query);
        // Unlike the SDK, no HTTP request reaches the Graph API: method and formData are ignored,
        // and Graph builds the answer locally.
        Engine.NextFrame(() => Answer("API " + query, callback, Graph(query)));
    }

    static FBResult Graph(string query)
    {
        string[] pathAndQuery = query.Split(new[] { '?' }, 2);
        string fields = pathAndQuery.Length > 1 ? pathAndQuery[1] : "";
        List<string> parts = new List<string>(pathAndQuery[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        if (parts.Count > 0 && parts[0].Length > 1 && parts[0][0] == 'v' && char.IsDigit(parts[0][1])) parts.RemoveAt(0);
        if (parts.Count == 0) return new FBResult("", "Unsupported get request");
        string id = parts[0] == "me" ? UserId : parts[0];
        if (parts[0] == "me" && !IsLoggedIn)
            return new FBResult("", "An active access token must be used to query information about the current user.");
        if (parts.Count > 1 && parts[1] == "friends") return new FBResult(Json("data", new List<object>()));
        string url = "https://graph.facebook.com/placeholder/" + id + ".png";
        Texture2D picture = new Texture2D(63, 59) { name = id + ".png" };
        if (parts.Count > 1 && parts[1] == "picture") return new FBResult(Json("data", Dict("url", url)), null, picture);
        if (parts.Count > 1) return new FBResult("", "Unsupported get request");
        Dictionary<string, object> profile = Dict("id", id, "name", id);
        if (!fields.Contains("picture")) return new FBResult(MiniJSON.Json.Serialize(profile));
        profile["picture"] = Dict("data", Dict("url", url));
        return new FBResult(MiniJSON.Json.Serialize(profile));
    }

    // A request dialog: logged and answered as sent to the ids given (none for a friend selector, there being no friends).
    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
        string data, string title, FacebookDelegate callback)
    {
        Debug.Log("[FB] AppRequest \"" + message + "\" to " + (to == null ? "(friend selector)" : string.Join(",", to))
            + (filters == null ? "" : " filters " + MiniJSON.Json.Serialize(filters)));
        string request = (++requests).ToString();
        List<object> recipients = new List<object>(to ?? new string[0]);
        // Unlike the SDK, no dialog is shown: every id given counts as sent to, filters are only
        // logged, and excludeIds, maxRecipients, data and title are ignored.
        Engine.NextFrame(() => Answer("AppRequest", callback, new FBResult(Json("request", request, "to", recipients))));
    }

    // A feed dialog: logged and answered as posted.
    public static void Feed(string link = "", string linkName = "", string linkCaption = "", string picture = "",
        FacebookDelegate callback = null)
    {
        Debug.Log("[FB] Feed \"" + linkName + "\" " + linkCaption + " " + link + " " + picture);
        string post = UserId + "_" + (++requests);
        Engine.NextFrame(() => Answer("Feed", callback, new FBResult(Json("id", post))));
    }

    static void Answer(string what, FacebookDelegate callback, FBResult result)
    {
        Debug.Log("[FB] " + what + " -> " + (string.IsNullOrEmpty(result.Error) ? result.Text : "error: " + result.Error));
        if (callback != null) callback(result);
    }

    static Dictionary<string, object> Dict(params object[] keysAndValues)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        for (int i = 0; i < keysAndValues.Length; i += 2) d[(string)keysAndValues[i]] = keysAndValues[i + 1];
        return d;
    }

    static string Json(params object[] keysAndValues) { return MiniJSON.Json.Serialize(Dict(keysAndValues)); }
}
