// Garderen web service stand-in: HTTP on 127.0.0.1 (HttpListener), answering the game's GarderenService:
//   GET  /api/ean?countryCode=DE              EAN list (header Last-Mod-Date; the current date → 304)
//   GET  /icons/<ean>.png                      product icon
//   POST /api/highscore/user                   create a player (body: player) → player with id
//   PUT  /api/highscore/user/<id>/points       store a player's score (body: player)
//   GET  /api/highscore/toplist?marketStage=N[&countryCode=DE]   top players of a market stage (country)
//   GET  /api/highscore/user/<id>?allCountries=True|False        the player's neighbourhood in the ranking
//   GET  /translations-intg/<en-GB>.xml        translation file
// Highscore requests carry "Authorization: Garderen <base64 HMAC-SHA256 of the body>" (the game's Security).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GarderenServer
{
    public class Server
    {
        public const string API = "api";
        public const string HEADER_LAST_MOD_DATE = "Last-Mod-Date";
        private const string APP_KEY = "garderen-supermarket-app-key";
        private const string AUTH_SCHEME = "Garderen";

        private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly Leaderboard m_Leaderboard = new Leaderboard();
        private Thread m_Thread;

        public Server(string url, string translationsDirectory = null)
        {
            Url = url.TrimEnd('/');
            Translations = new Translations(translationsDirectory);
            m_Listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; private set; }

        // NOTE: Where requests are logged; the program sets the console, in-process hosts keep it quiet.
        public TextWriter Log = TextWriter.Null;

        public Translations Translations { get; private set; }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true, Name = "GarderenServer" };
            m_Thread.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
            m_Listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    TrySend(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            string method = request.HttpMethod;
            Log.WriteLine(method + " " + request.Url.PathAndQuery);

            if (method == "GET" && path.Length == 2 && path[0] == "icons" && path[1].EndsWith(".png"))
            {
                var icon = EanCatalogue.GetIcon(path[1].Substring(0, path[1].Length - 4));
                Send(response, icon != null ? 200 : 404, icon != null ? "image/png" : null, icon);
            }
            else if (method == "GET" && path.Length == 2 && path[0] == "translations-intg" && path[1].EndsWith(".xml"))
            {
                var text = Translations.Get(path[1].Substring(0, path[1].Length - 4));
                Send(response, text != null ? 200 : 404, text != null ? "application/xml" : null, text != null ? Encoding.UTF8.GetBytes(text) : null);
            }
            else if (method == "GET" && path.Length == 2 && path[0] == API && path[1] == "ean")
            {
                GetEanList(request, response);
            }
            else if (path.Length >= 2 && path[0] == API && path[1] == "highscore")
            {
                if (request.Headers["Authorization"] != GetAuthHeader(body))
                {
                    Send(response, 401, null, null);
                }
                else
                {
                    Highscore(method, path, request, body, response);
                }
            }
            else
            {
                Send(response, 404, null, null);
            }
        }

        private static void GetEanList(HttpListenerRequest request, HttpListenerResponse response)
        {
            var country = request.QueryString["countryCode"];
            if (!EanCatalogue.IsKnownCountry(country))
            {
                Send(response, 404, null, null);
                return;
            }
            response.Headers[HEADER_LAST_MOD_DATE] = EanCatalogue.LAST_MOD_DATE.ToString();
            if (request.Headers[HEADER_LAST_MOD_DATE] == EanCatalogue.LAST_MOD_DATE.ToString())
            {
                Send(response, 304, null, null);
                return;
            }
            var iconBase = request.Url.GetLeftPart(UriPartial.Authority);
            SendJson(response, 200, EanCatalogue.GetList(country, iconBase));
        }

        private void Highscore(string method, string[] path, HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            // highscore/user
            if (method == "POST" && path.Length == 3 && path[2] == "user")
            {
                var sent = Parse(body);
                if (sent == null)
                {
                    Send(response, 400, null, null);
                    return;
                }
                SendJson(response, 200, m_Leaderboard.Create(sent));
            }
            // highscore/user/<id>/points
            else if (method == "PUT" && path.Length == 5 && path[2] == "user" && path[4] == "points")
            {
                var sent = Parse(body);
                var player = sent != null ? m_Leaderboard.Update(path[3], sent) : null;
                if (player == null)
                {
                    Send(response, sent == null ? 400 : 404, null, null);
                    return;
                }
                SendJson(response, 200, player);
            }
            // highscore/toplist?marketStage=N[&countryCode=X]
            else if (method == "GET" && path.Length == 3 && path[2] == "toplist")
            {
                int stage;
                if (!int.TryParse(request.QueryString["marketStage"], out stage))
                {
                    Send(response, 400, null, null);
                    return;
                }
                SendJson(response, 200, m_Leaderboard.Top(stage, request.QueryString["countryCode"]));
            }
            // highscore/user/<id>?allCountries=True|False
            else if (method == "GET" && path.Length == 4 && path[2] == "user")
            {
                var player = m_Leaderboard.Find(path[3]);
                if (player == null)
                {
                    Send(response, 404, null, null);
                    return;
                }
                bool allCountries = string.Equals(request.QueryString["allCountries"], "true", StringComparison.OrdinalIgnoreCase);
                SendJson(response, 200, m_Leaderboard.Around(player, allCountries));
            }
            else
            {
                Send(response, 404, null, null);
            }
        }

        private static Player Parse(string body)
        {
            try
            {
                return JsonSerializer.Deserialize<Player>(body, s_Json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string GetAuthHeader(string body)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(APP_KEY)))
            {
                return AUTH_SCHEME + " " + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(body ?? string.Empty)));
            }
        }

        private static void SendJson(HttpListenerResponse response, int status, object value)
        {
            Send(response, status, "application/json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value, value.GetType(), s_Json)));
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            response.StatusCode = status;
            if (contentType != null)
            {
                response.ContentType = contentType;
            }
            data = data ?? new byte[0];
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        private static void TrySend(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            try
            {
                Send(response, status, contentType, data);
            }
            catch (Exception)
            {
            }
        }
    }
}
