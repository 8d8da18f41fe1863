// Stands in for the game's data server and news site: a small HTTP server on 127.0.0.1 that answers
// the proxy's calls (session, login, search, profiles, period slices, notices, news feed and
// articles) from its own data file, DataServer.json.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace WOTAssistant.Stubs.DataServer
{
    /// <summary>
    /// Answers one request at a time. Errors go back as HTTP 200 with "status" and "reason", as the
    /// proxy expects. Every cluster's game root is this same server, so the news feed is one for all.
    /// </summary>
    public class DataServerStandIn
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };

        private readonly HttpListener _listener = new HttpListener();
        private readonly StandInData _data;
        // The SHA-1 hash of each token given out, with the cluster its session was opened for.
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        // The hashes that logged in, with their player.
        private readonly Dictionary<string, Player> _loggedIn = new Dictionary<string, Player>();

        public DataServerStandIn(int port)
        {
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _data = JsonSerializer.Deserialize<StandInData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DataServer.json")), JsonOptions);
        }

        public static void Main(string[] args)
        {
            new DataServerStandIn(int.Parse(args[0])).Start();
            Console.WriteLine("Data server stand-in on http://127.0.0.1:{0}", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop closes the listener.
                    return;
                }

                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var query = request.QueryString;
            var root = string.Format("http://{0}/", request.Url.Authority);
            var contentType = "application/json";
            string text;
            try
            {
                switch (request.Url.AbsolutePath)
                {
                    case "/api/session/": text = Json(OpenSession(ReadForm(request))); break;
                    case "/api/login/": text = Json(LogIn(ReadForm(request))); break;
                    case "/api/player/search/": text = Json(Search(query, root)); break;
                    case "/api/player/": text = Json(PublicInfo(query)); break;
                    case "/api/player/private/": text = Json(PrivateInfo(ReadForm(request))); break;
                    case "/userstats/2/stats/slice/": text = Json(Slices(query)); break;
                    case "/notify/messages/": text = Json(Notices(query, root)); break;
                    case "/news/rss/": text = Rss(root); contentType = "application/rss+xml"; break;
                    default: text = ArticlePage(request.Url.AbsolutePath); contentType = "text/html"; break;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                text = Json(Error("internal error"));
            }

            var response = context.Response;
            if (text == null)
            {
                response.StatusCode = 404;
                text = string.Empty;
            }

            var bytes = Encoding.UTF8.GetBytes(text);
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private object OpenSession(NameValueCollection form)
        {
            var token = Guid.NewGuid().ToString("N");
            _sessions[Hash(token)] = form["server"];
            return new { status = "ok", token };
        }

        /// <summary>
        /// The token is the SHA-1 hash (lowercase hex) of a token given out by OpenSession.
        /// </summary>
        private object LogIn(NameValueCollection form)
        {
            var token = form["token"] ?? string.Empty;
            string server;
            if (!_sessions.TryGetValue(token, out server))
                return Error("permission denied");

            var player = FindByLogin(server, form["login"], form["password"]);
            if (player == null)
                return Error("login error");

            _loggedIn[token] = player;
            return new { status = "ok", info = new { nick = player.Name, account_id = player.AccountId, session_id = Guid.NewGuid().ToString("N") } };
        }

        private object Search(NameValueCollection query, string root)
        {
            var me = LoggedIn(query);
            if (me == null)
                return Error("permission denied");

            var found = _data.Players.Where(p => p.Server == me.Server && p.Name.IndexOf(query["query"], StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var offset = int.Parse(query["offset"]);
            var limit = query["limit"] == null ? found.Count : int.Parse(query["limit"]);
            var items = found.Skip(offset).Take(limit).Select(p =>
            {
                var total = Totals(p, 0);
                return new
                {
                    created_at = p.CreatedAt,
                    url = string.Format("{0}players/{1}/", root, p.AccountId),
                    id = p.AccountId,
                    name = p.Name,
                    stats = new { wins = total.Wins, battles = total.Battles, exp = total.Xp },
                    clan = p.Clan == null ? null : new { id = p.Clan.Id, name = p.Clan.Name, tag = p.Clan.Tag, url = root + EmblemUrl(p.Clan) }
                };
            });
            return new { status = "ok", result = new { offset, filtered_count = found.Count, items } };
        }

        private object PublicInfo(NameValueCollection query)
        {
            var me = LoggedIn(query);
            if (me == null)
                return Error("permission denied");

            var player = Find(me.Server, query["account_id"]);
            if (player == null)
                return Error("user not found");

            return new { status = "ok", result = Profile(player, 0) };
        }

        private object PrivateInfo(NameValueCollection form)
        {
            var me = LoggedIn(form);
            if (me == null)
                return Error("permission denied");

            var player = FindByLogin(me.Server, form["login"], form["password"]);
            if (player == null)
                return Error("login error");

            var account = player.Account;
            var isPremium = account.PremiumExpiresAt > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return new
            {
                status = "ok",
                result = new
                {
                    account_type = isPremium ? "premium" : "base",
                    gold = account.Gold,
                    credits = account.Credits,
                    free_xp = account.FreeXp,
                    is_premium = isPremium,
                    premium_expires_at = account.PremiumExpiresAt,
                    ban_info = account.BanInfo,
                    ban_time = account.BanTime
                }
            };
        }

        /// <summary>
        /// One profile a requested hours_ago value, in the order asked.
        /// </summary>
        private object Slices(NameValueCollection query)
        {
            var player = Find(query["server"], query["account_id"]);
            if (player == null)
                return Error("user not found");

            var hours = (query.GetValues("hours_ago") ?? new string[0]).Select(long.Parse);
            return new { status = "ok", stats = hours.Select(h => new { stats = Profile(player, h), hours_ago = h }) };
        }

        private object Notices(NameValueCollection query, string root)
        {
            var fromId = int.Parse(query["from_id"]);
            var notices = _data.Notices.Where(n => n.Server == query["server"]).ToList();
            return new
            {
                status = "ok",
                messages = notices.Where(n => n.Id > fromId).Select(n => new
                {
                    title = n.Title,
                    message = n.Message,
                    action_button_title = n.ActionButtonTitle,
                    action_button_uri = n.ActionButtonUri == null ? null : root + n.ActionButtonUri
                }),
                last_id = notices.Select(n => n.Id).DefaultIfEmpty(fromId).Max()
            };
        }

        private string Rss(string root)
        {
            var channel = new XElement("channel",
                new XElement("title", "News"),
                new XElement("link", root),
                _data.News.Select(n => new XElement("item",
                    new XElement("title", n.Title),
                    new XElement("link", string.Format("{0}news/{1}/", root, n.Id)),
                    new XElement("description", n.Description),
                    new XElement("pubDate", n.Date),
                    new XElement("guid", n.Date))));
            // ToString indents, which puts newlines between the elements.
            return new XElement("rss", new XAttribute("version", "2.0"), channel).ToString();
        }

        private string ArticlePage(string path)
        {
            var article = _data.News.FirstOrDefault(n => path == string.Format("/news/{0}/", n.Id));
            if (article == null)
                return null;

            return string.Format(@"<html>
<head><title>{0}</title></head>
<body>
<div class=""l-content"">
<h1>{0}</h1>
<div class=""b-content"">
{1}
</div>
<div class=""b-content-footer""></div>
</div>
<div class=""l-sidebar""></div>
</body>
</html>", WebUtility.HtmlEncode(article.Title), article.Content);
        }

        /// <summary>
        /// The player's public profile as it was hoursAgo hours ago (0 is now).
        /// </summary>
        private object Profile(Player player, long hoursAgo)
        {
            var vehicles = VehiclesAt(player, hoursAgo);
            var total = Totals(player, hoursAgo);
            var clan = player.Clan;
            return new
            {
                name = player.Name,
                created_at = player.CreatedAt,
                clan = clan == null ? null : new
                {
                    member = new { since = clan.Since, role = clan.Role },
                    clan = new { id = clan.Id, name = clan.Name, abbreviation = clan.Tag, color = clan.Color, emblems_urls = new { small = EmblemUrl(clan) } }
                },
                achievements = (object)null,
                // A place is counted among the players of the same cluster at the same time.
                ratings = RatingValues(player, hoursAgo).ToDictionary(r => r.Key, r => new
                {
                    place = 1 + _data.Players.Count(p => p.Server == player.Server && RatingValues(p, hoursAgo)[r.Key] > r.Value),
                    value = r.Value
                }),
                vehicles = vehicles.Select(v =>
                {
                    var kind = _data.Vehicles.First(k => k.Name == v.Vehicle);
                    return new
                    {
                        localized_name = kind.LocalizedName,
                        name = kind.Name,
                        nation = kind.Nation,
                        level = kind.Level,
                        @class = kind.Class,
                        image_url = "static/vehicles/" + kind.Name + ".png",
                        battle_count = v.Battles,
                        win_count = v.Wins
                    };
                }),
                experience = new { xp = total.Xp, battle_avg_xp = Average(total.Xp, total.Battles), max_xp = player.MaxXp },
                battles = new
                {
                    spotted = total.Spotted,
                    damage_dealt = total.Damage,
                    capture_points = total.Capture,
                    dropped_capture_points = total.Defence,
                    frags = total.Frags,
                    hits_percents = player.HitsPercents + "%"
                },
                summary = new { wins = total.Wins, losses = total.Losses, battles_count = total.Battles, survived_battles = total.Survived }
            };
        }

        private static Dictionary<string, long> RatingValues(Player player, long hoursAgo)
        {
            var total = Totals(player, hoursAgo);
            return new Dictionary<string, long>
            {
                { "integrated_rating", player.Rating - Recent(player, hoursAgo).Sum(a => a.Rating) },
                { "battle_avg_performance", Average(total.Wins * 100, total.Battles) },
                { "battle_avg_xp", Average(total.Xp, total.Battles) },
                { "battle_wins", total.Wins },
                { "battles", total.Battles },
                { "ctf_points", total.Capture },
                { "damage_dealt", total.Damage },
                { "dropped_ctf_points", total.Defence },
                { "frags", total.Frags },
                { "spotted", total.Spotted },
                { "xp", total.Xp }
            };
        }

        /// <summary>
        /// The battles recorded in the last hoursAgo hours.
        /// </summary>
        private static IEnumerable<Activity> Recent(Player player, long hoursAgo)
        {
            return player.Activity.Where(a => a.HoursAgo < hoursAgo);
        }

        private static List<Figures> VehiclesAt(Player player, long hoursAgo)
        {
            return player.Vehicles.Select(v => Recent(player, hoursAgo).Where(a => a.Vehicle == v.Vehicle).Aggregate(v, (f, a) => f.Add(a, -1))).ToList();
        }

        private static Figures Totals(Player player, long hoursAgo)
        {
            return VehiclesAt(player, hoursAgo).Aggregate(new Figures(), (t, v) => t.Add(v, 1));
        }

        private static long Average(long sum, long count)
        {
            return count == 0 ? 0 : sum / count;
        }

        private static string EmblemUrl(PlayerClan clan)
        {
            return string.Format("static/emblems/{0}.png", clan.Id);
        }

        private Player LoggedIn(NameValueCollection query)
        {
            Player player;
            _loggedIn.TryGetValue(query["token"] ?? string.Empty, out player);
            return player;
        }

        private Player Find(string server, string accountId)
        {
            return _data.Players.FirstOrDefault(p => p.Server == server && p.AccountId.ToString() == accountId);
        }

        private Player FindByLogin(string server, string login, string password)
        {
            return _data.Players.FirstOrDefault(p => p.Server == server && string.Equals(p.Login, login, StringComparison.OrdinalIgnoreCase) && p.Password == password);
        }

        private static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        private static string Hash(string token)
        {
            return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(token)));
        }

        private static object Error(string reason)
        {
            return new { status = "error", reason };
        }

        private static string Json(object answer)
        {
            return JsonSerializer.Serialize(answer, JsonOptions);
        }
    }
}
