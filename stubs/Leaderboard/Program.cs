// Stand-in for the game's leaderboard server (a game's server, not rebuilt): it takes the form
// that ListContent posts to https://leaderboard.example/game/Index.php (id, name, score, email),
// keeps each user's best score, and answers with ArrayUser JSON: result[0] the posting user with
// its rank in Top, then the top list (at most 200) in score order. It listens on 127.0.0.1 only;
// the game's WWW reaches it through the http_proxy setting, as a proxy that tunnels (CONNECT) to
// leaderboard.example:443 alone. There it answers over TLS with a self-signed certificate for
// leaderboard.example, made at start and written (PEM) to the certificate file, which the game
// trusts through SSL_CERT_FILE. Any other address, and the form posted over plain http, get 404.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipelines;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class LeaderboardServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";
    public const string DefaultCertificateFile = "/tmp/leaderboard.pem";

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : DefaultUrl, args.Length > 1 ? args[1] : DefaultCertificateFile).WaitForShutdown();
    }

    /// <summary>Starts listening at url (port 0 picks a free one; see the app's Urls, the first).</summary>
    public static WebApplication Start(string url, string certificateFile)
    {
        X509Certificate2 certificate = Certificate();
        File.WriteAllText(certificateFile, certificate.ExportCertificatePem());
        // Known once the app has started; a tunnel asked for before then waits for it.
        TaskCompletionSource<int> tlsPort = new TaskCompletionSource<int>();
        Uri address = new Uri(url);
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            kestrel.Listen(IPAddress.Parse(address.Host), address.Port, proxy => proxy.Use(next => async connection =>
            {
                PipeReader input = connection.Transport.Input;
                ReadResult read = await input.ReadAsync();
                if (!Encoding.ASCII.GetString(read.Buffer.ToArray()).StartsWith("CONNECT leaderboard.example:443 "))
                {
                    input.AdvanceTo(read.Buffer.Start);
                    await next(connection);
                    return;
                }
                // The client sends nothing more before the answer, so the read holds the whole request.
                input.AdvanceTo(read.Buffer.End);
                await connection.Transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                using (TcpClient tls = new TcpClient())
                {
                    await tls.ConnectAsync(IPAddress.Loopback, await tlsPort.Task);
                    NetworkStream stream = tls.GetStream();
                    await Task.WhenAny(input.CopyToAsync(stream), stream.CopyToAsync(connection.Transport.Output));
                }
            }));
            kestrel.Listen(IPAddress.Loopback, 0, tls => tls.UseHttps(certificate));
        });
        WebApplication app = builder.Build();
        List<Dictionary<string, object>> users = new List<Dictionary<string, object>>();
        app.MapPost("/game/Index.php", async (HttpRequest request) =>
        {
            if (!request.IsHttps) return Results.NotFound();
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
                user["HightScore"] = Math.Max((float)user["HightScore"], score);
                List<Dictionary<string, object>> ranking = users.OrderByDescending(u => (float)u["HightScore"]).ToList();
                for (int i = 0; i < ranking.Count; i++) ranking[i]["Top"] = i + 1;
                object[] result = new object[] { user }.Concat(ranking.Take(200)).ToArray();
                return Results.Text(JsonSerializer.Serialize(new { result }), "application/json");
            }
        });
        app.Start();
        tlsPort.SetResult(new Uri(app.Urls.First(u => u.StartsWith("https:"))).Port);
        return app;
    }

    /// <summary>A self-signed certificate for leaderboard.example, valid for a year.</summary>
    static X509Certificate2 Certificate()
    {
        using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
        {
            CertificateRequest request = new CertificateRequest("CN=leaderboard.example", key, HashAlgorithmName.SHA256);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("leaderboard.example");
            request.CertificateExtensions.Add(names.Build());
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        }
    }
}
