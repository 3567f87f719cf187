// Stand-in for the game's leaderboard server (a game's server, not rebuilt): it takes the form
// that ListContent posts to http://leaderboard.example/game/Index.php (id, name, score, email),
// keeps each user's best score, and answers with ArrayUser JSON: result[0] the posting user with
// its rank in Top, then the top list (at most 200) in score order. It listens on 127.0.0.1 only;
// the game's WWW reaches it through the http_proxy setting. Any other address gets 404.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class LeaderboardServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : DefaultUrl).WaitForShutdown();
    }

    /// <summary>Starts listening at url (port 0 picks a free one; see the app's Urls).</summary>
    public static WebApplication Start(string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();
        List<Dictionary<string, object>> users = new List<Dictionary<string, object>>();
        app.MapPost("/game/Index.php", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            float.TryParse(form["score"], NumberStyles.Float, CultureInfo.InvariantCulture, out float score);
            lock (users)
            {
                Dictionary<string, object> user = users.FirstOrDefault(u => (string)u["Id"] == form["id"]);
                if (user == null)
                {
                    user = new Dictionary<string, object> { ["Id"] = form["id"].ToString(), ["UrlImage"] = "", ["HightScore"] = score };
                    users.Add(user);
                }
                user["Name"] = form["name"].ToString();
                user["Email"] = form["email"].ToString();
                user["HightScore"] = System.Math.Max((float)user["HightScore"], score);
                List<Dictionary<string, object>> ranking = users.OrderByDescending(u => (float)u["HightScore"]).ToList();
                for (int i = 0; i < ranking.Count; i++) ranking[i]["Top"] = i + 1;
                object[] result = new object[] { user }.Concat(ranking.Take(200)).ToArray();
                return Results.Text(JsonSerializer.Serialize(new { result }), "application/json");
            }
        });
        app.Start();
        return app;
    }
}
