// Stand-in for the game's backend server: accounts, players and leaderboards kept in memory, the data files and the server's clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using MsgPack;
using Playground;

namespace PlaygroundServer
{
    /// <summary>A sign-in: name and password, the player it opens and the token of its last auth.</summary>
    public class Account
    {
        public string Name;
        public string Pass;
        public long PKey;
        public string Token;
    }

    /// <summary>A player: name, premium currency (Meta), and props and profile as MsgPack maps.</summary>
    public class PlayerRecord
    {
        public long PKey;
        public string Name;
        public int Meta;
        public MessagePackObjectDictionary Props;
        public MessagePackObjectDictionary Profile;
    }

    /// <summary>
    /// Everything the server keeps. Callers lock the store while they read or change it.
    /// Data files: Data/player.json (a new player: meta, props, profile), Data/rules.json (the
    /// stand-in's own answers: stage waves, crates, costs), Data/&lt;package&gt;/&lt;asset&gt;.json (CMS packages).
    /// </summary>
    public class Store
    {
        public const long GKey = 1;

        public readonly string DataDir;
        public readonly MessagePackObjectDictionary Rules;
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<long, PlayerRecord> Players = new Dictionary<long, PlayerRecord>();
        // board name -> pKey -> score
        public readonly Dictionary<string, Dictionary<long, long>> Boards = new Dictionary<string, Dictionary<long, long>>();
        // link code -> pKey
        public readonly Dictionary<string, long> LinkCodes = new Dictionary<string, long>();

        private long m_nextPKey = 1001;

        public Store(string dataDir)
        {
            DataDir = dataDir;
            Rules = Json(Path.Combine(dataDir, "rules.json")).AsDictionary();
        }

        public PlayerRecord NewPlayer()
        {
            MessagePackObjectDictionary template = Json(Path.Combine(DataDir, "player.json")).AsDictionary();
            PlayerRecord player = new PlayerRecord
            {
                PKey = m_nextPKey++,
                Meta = template["meta"].AsInt32(),
                Props = template["props"].AsDictionary(),
                Profile = template["profile"].AsDictionary(),
            };
            player.Name = player.Profile["name"].AsString();
            // The daily calendar starts today, so its first reward can be claimed at once.
            MessagePackObject calendar;
            if (player.Props.TryGetValue("dc_cal", out calendar))
            {
                calendar.AsDictionary()["st"] = Today();
            }
            Players[player.PKey] = player;
            return player;
        }

        /// <summary>
        /// At each login: the free-crate claims of an earlier day no longer count, and a calendar
        /// left for days offers its next reward today.
        /// </summary>
        public void OnLogin(PlayerRecord player)
        {
            foreach (string key in player.Props.Keys.Select(k => k.ToString()).Where(k => k.EndsWith("_lc")).ToList())
            {
                string id = key.Substring(0, key.Length - 3);
                if (player.Props[key].AsInt64() / 86400000 != Today())
                {
                    player.Props[id + "_cc"] = 0;
                }
            }
            MessagePackObject value;
            if (player.Props.TryGetValue("dc_cal", out value))
            {
                MessagePackObjectDictionary calendar = value.AsDictionary();
                long progress = calendar["prog"].AsInt64();
                if (Today() - calendar["st"].AsInt64() - (progress - 1) > 1)
                {
                    calendar["st"] = Today() - progress;
                }
            }
            NewDay(player);
        }

        /// <summary>
        /// On a day after its claim, a claimed daily challenge (daily_obj, claimed on day "day")
        /// gives way to the next challenge of the tuning in turn, and a finished calendar (dc_cal) to
        /// the next calendar, starting today.
        /// </summary>
        public void NewDay(PlayerRecord player)
        {
            MessagePackObject value;
            if (player.Props.TryGetValue("daily_obj", out value) && value.AsDictionary()["done"].AsBoolean()
                && value.AsDictionary().ContainsKey("day") && value.AsDictionary()["day"].AsInt64() < Today())
            {
                MessagePackObjectDictionary challenges = Tuning("challenges");
                string id = Next(challenges, value.AsDictionary()["id"].AsString());
                player.Props["daily_obj"] = new MessagePackObject(new MessagePackObjectDictionary
                {
                    { "id", id }, { "done", false }, { "prog", 0 }, { "req", challenges[id].AsDictionary()["required"] },
                });
            }
            if (player.Props.TryGetValue("dc_cal", out value))
            {
                MessagePackObjectDictionary calendar = value.AsDictionary();
                MessagePackObjectDictionary calendars = Tuning("calendars");
                string id = calendar["id"].AsString();
                long progress = calendar["prog"].AsInt64();
                if (calendars.ContainsKey(id) && progress >= calendars[id].AsList().Count && calendar["st"].AsInt64() + progress - 1 < Today())
                {
                    calendar["id"] = Next(calendars, id);
                    calendar["prog"] = 0;
                    calendar["st"] = Today();
                }
            }
        }

        /// <summary>The key after this one in the map's order, the first after the last.</summary>
        private static string Next(MessagePackObjectDictionary map, string key)
        {
            List<string> keys = map.Keys.Select(k => k.AsString()).ToList();
            return keys[(keys.IndexOf(key) + 1) % keys.Count];
        }

        public PayloadPlayer Payload(PlayerRecord player)
        {
            return new PayloadPlayer
            {
                Base = new InfoPlayer { Name = player.Name, PKey = player.PKey, Rank = 0, Meta = player.Meta },
                Props = Pack(new MessagePackObject(player.Props)),
                Profile = Pack(new MessagePackObject(player.Profile)),
                Groups = new List<string>(),
                Areas = new List<string>(),
            };
        }

        /// <summary>One asset of the tuning package, as a map.</summary>
        public MessagePackObjectDictionary Tuning(string asset)
        {
            return Json(Path.Combine(DataDir, "tuning", asset + ".json")).AsDictionary();
        }

        /// <summary>A CMS package: each Data/&lt;package&gt;/*.json as MsgPack bytes by file name; null when there is no such folder.</summary>
        public Dictionary<string, byte[]> Package(string name)
        {
            string folder = Path.Combine(DataDir, name);
            if (string.IsNullOrEmpty(name) || !name.All(c => char.IsLetterOrDigit(c) || c == '_') || !Directory.Exists(folder))
            {
                return null;
            }
            Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>();
            foreach (string file in Directory.GetFiles(folder, "*.json"))
            {
                assets[Path.GetFileNameWithoutExtension(file)] = Pack(Json(file));
            }
            return assets;
        }

        // Leaderboards ----------------------------------------------------------------------

        public void SetScore(string board, long pKey, long score)
        {
            Dictionary<long, long> scores;
            if (!Boards.TryGetValue(board, out scores))
            {
                Boards[board] = scores = new Dictionary<long, long>();
            }
            scores[pKey] = score;
        }

        public long Score(string board, long pKey)
        {
            Dictionary<long, long> scores;
            long score;
            return Boards.TryGetValue(board, out scores) && scores.TryGetValue(pKey, out score) ? score : 0;
        }

        /// <summary>The board's entries best first (lowest first when asc), as (pKey, score, rank from 1).</summary>
        public List<(long PKey, long Score, int Rank)> Ranked(string board, bool asc)
        {
            Dictionary<long, long> scores;
            if (!Boards.TryGetValue(board, out scores))
            {
                return new List<(long, long, int)>();
            }
            IEnumerable<KeyValuePair<long, long>> order = asc ? scores.OrderBy(e => e.Value) : scores.OrderByDescending(e => e.Value);
            return order.Select((e, i) => (e.Key, e.Value, i + 1)).ToList();
        }

        // Data --------------------------------------------------------------------------------

        /// <summary>How far the server's clock runs ahead of the machine's, in ms; moved on, it stands for a later day.</summary>
        public static long ClockAhead;

        /// <summary>Days since 1970 (UTC), by the server's clock.</summary>
        public static long Today()
        {
            return Now() / 86400000;
        }

        public static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockAhead;
        }

        public static byte[] Pack(MessagePackObject value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Packer.Create(stream).Pack(value);
                return stream.ToArray();
            }
        }

        /// <summary>A MsgPack map from bytes; no bytes or nil give an empty map.</summary>
        public static MessagePackObjectDictionary UnpackMap(byte[] data)
        {
            MessagePackObject value = data == null || data.Length == 0 ? MessagePackObject.Nil : Unpacking.UnpackObject(data).Value;
            return value.IsDictionary ? value.AsDictionary() : new MessagePackObjectDictionary();
        }

        /// <summary>A JSON file as a MsgPack value: objects become maps with string keys, whole numbers integers.</summary>
        public static MessagePackObject Json(string path)
        {
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                return FromJson(document.RootElement);
            }
        }

        private static MessagePackObject FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    MessagePackObjectDictionary map = new MessagePackObjectDictionary();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        map[property.Name] = FromJson(property.Value);
                    }
                    return new MessagePackObject(map);
                case JsonValueKind.Array:
                    return new MessagePackObject(element.EnumerateArray().Select(FromJson).ToList());
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    return element.TryGetInt64(out whole) ? (MessagePackObject)whole : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return MessagePackObject.Nil;
            }
        }
    }
}
