// Stand-in for the Facebook SDK (sign-in service): no Facebook server is reached. Login logs in a
// stand-in account whose id, name and email come from FB_ID, FB_NAME and FB_EMAIL; FB_DECLINE=email
// declines that permission at login, so the profile has no email; FB_NEXT=cancel
// or FB_NEXT=error makes the next answer cancelled or an error. As the SDK keeps a login on the
// phone, a login is kept in the file FacebookLogin in persistentDataPath, and Init finds it at the
// next launch; a cancelled or failed login changes nothing. Json.Deserialize parses for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary => RawResult == null ? null : Json.Deserialize(RawResult) as IDictionary<string, object>;
    }

    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;
        static string Id => Setting("FB_ID", "100001");
        static bool Granted(string permission) => !Setting("FB_DECLINE", "").Split(',').Contains(permission);
        static string LoginFile => Path.Combine(UnityEngine.Application.persistentDataPath, "FacebookLogin");

        /// <summary>The answer, unless FB_NEXT asks for a cancelled or failed one (once).</summary>
        static Result Answer(object body)
        {
            string next = Environment.GetEnvironmentVariable("FB_NEXT");
            Environment.SetEnvironmentVariable("FB_NEXT", null);
            if (next == "cancel") return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
            if (next == "error") return new Result { Error = "Stand-in error", RawResult = "{\"error\":\"Stand-in error\"}" };
            return new Result { RawResult = JsonSerializer.Serialize(body) };
        }

        /// <summary>A new app session starts logged in when an earlier one logged in.</summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsLoggedIn = File.Exists(LoginFile);
            onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result = Answer(new Dictionary<string, object> { ["user_id"] = Id, ["granted_permissions"] = permissions.Where(Granted).ToArray() });
            if (result.Error == null && !result.Cancelled)
            {
                IsLoggedIn = true;
                File.WriteAllText(LoginFile, Id);
            }
            callback(result);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Dictionary<string, object> body = query.StartsWith("/me/picture")
                ? new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = "http://graph.facebook.example/" + Id + "/picture.png" } }
                : new Dictionary<string, object> { ["id"] = Id, ["name"] = Setting("FB_NAME", "Stand-in Player") };
            if (!query.StartsWith("/me/picture") && Granted("email")) body["email"] = Setting("FB_EMAIL", "player@example.com");
            callback(Answer(body));
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            UnityEngine.Engine.Print("facebook: share " + contentURL);
            callback(Answer(new Dictionary<string, object> { ["postId"] = Id + "_1" }));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                UnityEngine.Engine.Print("facebook: invite " + appLinkUrl);
                callback(Answer(new Dictionary<string, object> { ["didComplete"] = true }));
            }
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;.</summary>
        public static object Deserialize(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                default:
                    return null;
            }
        }
    }
}
