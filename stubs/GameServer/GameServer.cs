// Stand-in for the game's server: a small HTTP server on loopback that answers each request the game posts (form fields to /<name>.php) with the
// plainest JSON reply the game's code accepts, and keeps what it is sent: player prefs per device id (optionally in a file, so runs share them),
// and every request (reported events and purchase reports among them) for a test to read. The BestHTTP stand-in sends there via GAME_SERVER_URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandIns
{
    public sealed class GameServer : IDisposable
    {
        // The game's own default packs (CoinStoreService's constructor): coins and free coins of coinpack1..6, and its premium packs in order.
        static readonly long[][] CoinPacks = { new long[] { 500000, 3500000 }, new long[] { 250000, 1250000 }, new long[] { 100000, 400000 }, new long[] { 50000, 150000 }, new long[] { 25000, 50000 }, new long[] { 5000, 5000 } };
        static readonly (int pack, double dollars, int premiumCoins)[] PremiumPacks = { (5, 4.99, 20), (4, 9.99, 30), (3, 19.99, 40), (2, 49.99, 50), (1, 99.99, 100) };

        readonly HttpListener listener;
        readonly string storePath;
        readonly object gate = new object();
        readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
        readonly Dictionary<string, string> setReplies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly JsonObject prefs; // device id -> key -> {key, value, type}
        readonly Dictionary<string, Func<ReceivedRequest, JsonNode>> handlers;

        public string Url { get; }

        // Every request so far, in arrival order; Events and Purchases are the reportevent and validatepurchase ones.
        public IReadOnlyList<ReceivedRequest> Requests { get { lock (gate) return requests.ToList(); } }
        public IReadOnlyList<ReceivedRequest> Events { get { return Received("reportevent"); } }
        public IReadOnlyList<ReceivedRequest> Purchases { get { return Received("validatepurchase"); } }

        public IReadOnlyList<ReceivedRequest> Received(string name)
        {
            lock (gate) return requests.Where(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        // Makes the server answer a request name with this JSON instead of its plain reply (e.g. a test's refused login).
        public void SetReply(string name, string json) { lock (gate) setReplies[name] = json; }

        public static GameServer Start(int port = 0, string storePath = null)
        {
            for (int attempt = 0; ; attempt++)
            {
                int chosen = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { listener.Close(); continue; }
                return new GameServer(listener, "http://127.0.0.1:" + chosen, storePath);
            }
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        GameServer(HttpListener listener, string url, string storePath)
        {
            this.listener = listener;
            this.storePath = storePath;
            Url = url;
            prefs = storePath != null && File.Exists(storePath) ? JsonNode.Parse(File.ReadAllText(storePath)) as JsonObject ?? new JsonObject() : new JsonObject();
            handlers = new Dictionary<string, Func<ReceivedRequest, JsonNode>>(StringComparer.OrdinalIgnoreCase)
            {
                ["login"] = r => new JsonObject { ["isvalid"] = true },
                ["playerprefssync"] = PlayerPrefsSync,
                ["getAppSettings"] = r => new JsonObject { ["success"] = true },
                ["getcoinstore"] = CoinStore,
                ["validatepurchase"] = r => new JsonObject { ["validpurchase"] = false },
                ["specialgift"] = r => new JsonObject { ["isgift"] = false },
                ["getdynamicnomorecoins"] = r => new JsonObject { ["success"] = false },
                ["getfeaturedmachine"] = r => new JsonObject { ["machines"] = new JsonArray(), ["claimed_machines"] = new JsonObject() },
                ["inbox"] = r => new JsonObject { ["messages"] = new JsonArray(), ["success"] = true }, // claims and deletes succeed
                ["getodds"] = r => new JsonObject { ["success"] = true },
                ["trailplayerinformation"] = r => new JsonObject { ["success"] = true },
                ["raceleaderboard"] = r => new JsonObject { ["success"] = true, ["race"] = Race(), ["leaderboard"] = new JsonArray() },
                ["getlobbybanners"] = Empty,
                ["getpopularmachines"] = r => new JsonObject { ["machines"] = new JsonArray() },
                ["reportevent"] = Empty,
                ["getAdNetworksPriority"] = r => new JsonObject { ["adNetworks"] = new JsonArray() },
                ["getvideoadnetworkpriority"] = r => new JsonObject { ["adNetworks"] = new JsonArray() },
                ["getinterstitial"] = r => new JsonObject { ["interstitials"] = new JsonArray() },
                ["getSlidingAd"] = r => new JsonObject { ["ads"] = new JsonArray() },
                ["getAdUrl"] = Empty,
                ["getShouldDisplayAds"] = Empty,
                ["getmoregames"] = r => new JsonObject { ["more_games_data"] = new JsonArray() },
                ["getpromotionbyplacement"] = r => new JsonObject { ["success"] = false },
                ["getVideoAdPromotion"] = r => new JsonObject { ["show"] = false },
                ["getfacebookdetails"] = Empty, // nobody signs in to Facebook here, so there are no details
                ["getPlayerLoggedToFacebookBefore"] = r => new JsonObject { ["hasAlreadyConnectedToFacebook"] = false },
                ["facebook/autopost"] = Empty,
                ["fbgiftservice"] = r => r["action_type"] == "GET_FRIENDS" ? new JsonObject { ["data"] = new JsonArray() } : new JsonObject { ["recipients"] = new JsonArray() },
                ["sendfbnotification"] = Empty,
                ["send_form_email"] = Empty,
                ["send_form_email_promotion"] = r => new JsonObject { ["giveUserPrize"] = true },
            };
            Task.Run(Serve);
        }

        static JsonNode Empty(ReceivedRequest r) { return new JsonObject(); }

        // The one race: an hour of the most coins won on one of the game's shipped machines, with a prize for each of the first three places.
        static JsonNode Race()
        {
            return new JsonObject
            {
                ["id"] = "race", ["title"] = "Race", ["description"] = "Win the most coins", ["type"] = "COLLECT_COINS", ["min_bet"] = 0, ["max_bet"] = 0,
                ["prize_pool"] = 1000000, ["prizes"] = new JsonArray(500000, 300000, 200000), ["machines"] = new JsonArray("arabianpandaslots"), ["time_left"] = 3600,
            };
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                string name = context.Request.Url.AbsolutePath.Trim('/');
                if (name.EndsWith(".php", StringComparison.OrdinalIgnoreCase)) name = name.Substring(0, name.Length - 4);
                string form;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                var request = new ReceivedRequest(name, ParseForm(form));
                string setReply;
                lock (gate)
                {
                    requests.Add(request);
                    setReplies.TryGetValue(name, out setReply);
                }
                if (setReply != null) body = setReply;
                else if (handlers.TryGetValue(name, out var handler)) body = handler(request).ToJsonString();
                else
                {
                    status = 404;
                    body = "{}";
                    Console.WriteLine("game server stand-in: no reply for " + name);
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = "{}";
                Console.WriteLine("game server stand-in: " + e.Message);
            }
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
            catch (Exception) { } // the server was stopped or the client went away
        }

        static Dictionary<string, string> ParseForm(string form)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
                fields[key] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
            }
            return fields;
        }

        // action getPlayerPrefs gives back this device's stored entries as {data:[{key, value, type}]}, all strings as PlayerPreferencesSyncer reads them;
        // sendPlayerPrefs stores the entries of "entrys" (a JSON array of {key, value, type}), the latest value of each key winning.
        JsonNode PlayerPrefsSync(ReceivedRequest r)
        {
            string device = r["device_id"] ?? string.Empty;
            lock (gate)
            {
                JsonObject stored = prefs[device] as JsonObject;
                if (r["action"] == "getPlayerPrefs")
                {
                    var data = new JsonArray();
                    if (stored != null) foreach (var entry in stored) data.Add(entry.Value.DeepClone());
                    return new JsonObject { ["data"] = data };
                }
                if (r["action"] == "sendPlayerPrefs")
                {
                    if (stored == null) prefs[device] = stored = new JsonObject();
                    if (JsonNode.Parse(r["entrys"] ?? "[]") is JsonArray entries)
                    {
                        foreach (JsonNode entry in entries)
                        {
                            string key = Text(entry?["key"]), value = Text(entry?["value"]), type = Text(entry?["type"]);
                            if (key != null && value != null && type != null) stored[key] = new JsonObject { ["key"] = key, ["value"] = value, ["type"] = type };
                        }
                    }
                    if (storePath != null)
                    {
                        string directory = Path.GetDirectoryName(Path.GetFullPath(storePath));
                        Directory.CreateDirectory(directory);
                        File.WriteAllText(storePath, prefs.ToJsonString());
                    }
                }
                return new JsonObject { ["success"] = true }; // sendPlayerExtraPrefs too: nothing in the game reads extra packs back
            }
        }

        static string Text(JsonNode node)
        {
            if (node is JsonValue value) return value.TryGetValue(out string text) ? text : value.ToJsonString();
            return null;
        }

        // A regular store of the game's own default packs; premium pack ids carry the app id the request names.
        JsonNode CoinStore(ReceivedRequest r)
        {
            var coinPacks = new JsonObject();
            for (int i = 0; i < CoinPacks.Length; i++)
            {
                coinPacks["coinpack" + (i + 1)] = new JsonObject { ["itemId"] = "coinpack" + (i + 1), ["coins"] = CoinPacks[i][0], ["freecoins"] = CoinPacks[i][1] };
            }
            var premiumPacks = new JsonObject();
            for (int i = 0; i < PremiumPacks.Length; i++)
            {
                premiumPacks["coinpack" + (i + 1)] = new JsonObject
                {
                    ["premiumcoins"] = PremiumPacks[i].premiumCoins,
                    ["id"] = string.Format("com.lanvirel.{0}.coinpack{1}", r["app_id"], PremiumPacks[i].pack),
                    ["dollars"] = PremiumPacks[i].dollars,
                };
            }
            return new JsonObject { ["storeType"] = "REGULAR_STORE_TYPE", ["saleid"] = "N/A", ["coinpacks"] = coinPacks, ["premiumcoinpacks"] = premiumPacks };
        }

        public void Dispose()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
        }
    }
}
