// Stand-in for the Geekwords game server (which cannot be had here): serves the catalogue from a data folder and keeps players in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Serves the game's HTTP API in-process. Start opens an HttpListener at the base URL, and a
/// background thread answers requests one after another under a lock. GET files/name returns a file
/// from the data folder. GET categories, titles, seasons and episodes return catalogue items with
/// their URL fields made absolute. POST player/signin, purchase_season, unlock_episode and credit
/// read or change a player, and each change rewrites the whole players file. Signing in with an
/// empty or unknown id creates a player from the catalogue's new_player entry. A
/// KeyNotFoundException answers 404 and any other failure 400, each with an error JSON.
/// </summary>
public class GameServer : IDisposable
{
    // What is stored of a player; the parent_* lists are derived on each answer.
    private class Player
    {
        public string PlayerId { get; set; }
        public int SeasonPass { get; set; }
        public bool IsSubscribed { get; set; }
        public List<string> Puzzles { get; set; } = new List<string>();
        public List<string> Seasons { get; set; } = new List<string>();
    }

    private static readonly string[] UrlFields = { "icon_img", "Season_img", "XMLUrl" };

    private readonly string dataFolder;
    private readonly string playersFile;
    private readonly JsonObject catalog;
    private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    private readonly object gate = new object();
    private HttpListener listener;
    private Thread thread;
    private string baseUrl;

    public GameServer(string dataFolder, string playersFile)
    {
        this.dataFolder = dataFolder;
        this.playersFile = playersFile;
        catalog = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "catalog.json"))).AsObject();
        if (File.Exists(playersFile))
        {
            foreach (Player p in JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(playersFile)))
            {
                players[p.PlayerId] = p;
            }
        }
    }

    public void Start(string baseUrl)
    {
        this.baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        listener = new HttpListener();
        listener.Prefixes.Add(this.baseUrl);
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        thread.Start(listener);
    }

    public void Dispose()
    {
        if (listener != null)
        {
            listener.Close();
            thread.Join(2000);
            listener = null;
        }
    }

    private void Serve(object state)
    {
        HttpListener l = (HttpListener)state;
        while (l.IsListening)
        {
            try
            {
                HttpListenerContext ctx = l.GetContext();
                lock (gate)
                {
                    Answer(ctx.Request, ctx.Response);
                }
            }
            catch (Exception)
            {
                // the listener was stopped, or the client went away
            }
        }
    }

    // Errors: a KeyNotFoundException answers 404, any other exception 400; both with {"error":message}.
    private void Answer(HttpListenerRequest request, HttpListenerResponse response)
    {
        byte[] body;
        response.ContentType = "application/json; charset=utf-8";
        try
        {
            string path = request.Url.AbsolutePath.Substring(new Uri(baseUrl).AbsolutePath.Length);
            string file = Path.Combine(dataFolder, "files", Path.GetFileName(path));
            if (request.HttpMethod == "GET" && path.StartsWith("files/"))
            {
                if (path != "files/" + Path.GetFileName(path) || !File.Exists(file))
                {
                    throw new KeyNotFoundException("No such file");
                }
                string ext = Path.GetExtension(file).ToLowerInvariant();
                body = File.ReadAllBytes(file);
                response.ContentType = ext == ".xml" ? "text/xml" : ext == ".png" ? "image/png" : "application/octet-stream";
            }
            else
            {
                body = Encoding.UTF8.GetBytes(Route(request.HttpMethod + " " + path, request).ToJsonString());
            }
        }
        catch (Exception e)
        {
            response.StatusCode = e is KeyNotFoundException ? 404 : 400;
            body = Encoding.UTF8.GetBytes(new JsonObject { ["error"] = e.Message }.ToJsonString());
        }
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }

    private JsonNode Route(string route, HttpListenerRequest request)
    {
        switch (route)
        {
            case "GET categories":
                return Items("categories", null, null);
            case "GET titles":
                return Items("titles", "CategoryID", request.QueryString["category"]);
            case "GET seasons":
                return Items("seasons", "SubCategoryID", request.QueryString["title"]);
            case "GET episodes":
                return Items("episodes", "SeasonID", request.QueryString["season"]);
        }
        if (request.HttpMethod != "POST")
        {
            throw new KeyNotFoundException("Not found");
        }
        string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        JsonObject input = text.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(text).AsObject();
        string id = (string)input["player_id"] ?? "";
        if (route == "POST player/signin" && (id.Length == 0 || !players.ContainsKey(id)))
        {
            JsonObject start = catalog["new_player"].AsObject();
            Player created = new Player { PlayerId = id.Length == 0 ? Guid.NewGuid().ToString("N") : id };
            created.SeasonPass = (int)start["season_pass"];
            created.Puzzles.AddRange(start["puzzles"].AsArray().Select(n => (string)n));
            players[created.PlayerId] = created;
            Save();
            id = created.PlayerId;
        }
        Player player;
        if (!players.TryGetValue(id, out player))
        {
            throw new KeyNotFoundException("Unknown player");
        }
        switch (route)
        {
            case "POST player/signin":
                return PlayerJson(player);
            case "POST purchase_season":
                string seasonId = Known("seasons", "SeasonID", (string)input["season_id"], "Unknown season");
                if (player.Seasons.Contains(seasonId))
                {
                    throw new InvalidOperationException("Season already owned");
                }
                if (player.SeasonPass <= 0)
                {
                    throw new InvalidOperationException("No season pass left");
                }
                player.SeasonPass--;
                player.Seasons.Add(seasonId);
                Save();
                return new JsonObject { ["purchased_season"] = seasonId, ["player"] = PlayerJson(player) };
            case "POST unlock_episode":
                string episodeId = Known("episodes", "ID", (string)input["episode_id"], "Unknown episode");
                if (!player.IsSubscribed)
                {
                    throw new InvalidOperationException("Not subscribed");
                }
                if (!player.Puzzles.Contains(episodeId))
                {
                    player.Puzzles.Add(episodeId);
                }
                Save();
                return new JsonObject { ["player"] = PlayerJson(player) };
            case "POST credit":
                JsonNode product = Select("products", "id", (string)input["product_id"]).FirstOrDefault();
                if (product == null)
                {
                    throw new KeyNotFoundException("Unknown product");
                }
                player.SeasonPass += product["season_pass"] != null ? (int)product["season_pass"] : 0;
                player.IsSubscribed |= product["subscription"] != null && (bool)product["subscription"];
                Save();
                return new JsonObject { ["player"] = PlayerJson(player) };
        }
        throw new KeyNotFoundException("Not found");
    }

    // The catalogue items whose field equals value (all when field is null), with absolute URLs.
    private JsonObject Items(string kind, string field, string value)
    {
        if (field != null && string.IsNullOrEmpty(value))
        {
            throw new InvalidOperationException("Missing query parameter");
        }
        JsonArray items = new JsonArray();
        foreach (JsonNode node in catalog[kind].AsArray().Where(n => field == null || (string)n[field] == value))
        {
            JsonObject item = node.DeepClone().AsObject();
            foreach (string urlField in UrlFields.Where(f => item[f] != null))
            {
                item[urlField] = baseUrl + (string)item[urlField];
            }
            if (kind == "seasons")
            {
                item["Episode_count"] = Select("episodes", "SeasonID", (string)item["SeasonID"]).Count();
            }
            items.Add(item);
        }
        return new JsonObject { ["items"] = items };
    }

    private JsonObject PlayerJson(Player p)
    {
        List<JsonNode> episodes = p.Puzzles.SelectMany(id => Select("episodes", "ID", id)).ToList();
        List<JsonNode> owned = episodes.Concat(p.Seasons.SelectMany(id => Select("seasons", "SeasonID", id))).ToList();
        return new JsonObject
        {
            ["IsSubscribed"] = p.IsSubscribed,
            ["puzzles"] = Strings(p.Puzzles),
            ["seasons"] = Strings(p.Seasons),
            ["parent_categories"] = Strings(owned.Select(n => (string)n["CategoryID"])),
            ["parent_titles"] = Strings(owned.Select(n => (string)n["SubCategoryID"])),
            ["parent_seasons"] = Strings(episodes.Select(n => (string)n["SeasonID"])),
            ["player"] = new JsonObject
            {
                ["player_id"] = p.PlayerId,
                ["balance"] = new JsonObject { ["season_pass"] = p.SeasonPass },
            },
        };
    }

    private IEnumerable<JsonNode> Select(string kind, string field, string value)
    {
        return catalog[kind].AsArray().Where(n => (string)n[field] == value);
    }

    private string Known(string kind, string field, string value, string error)
    {
        if (!Select(kind, field, value).Any())
        {
            throw new KeyNotFoundException(error);
        }
        return value;
    }

    private static JsonArray Strings(IEnumerable<string> values)
    {
        return new JsonArray(values.Distinct().Select(v => (JsonNode)v).ToArray());
    }

    private void Save()
    {
        JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true };
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(playersFile)));
        File.WriteAllText(playersFile, JsonSerializer.Serialize(players.Values.ToList(), options));
    }
}
