// Stand-in for the game's server: the state it keeps (next user id, each user's saved data, race
// records per track) in one JSON file, read at start and written after each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace RunnerServer
{
    public class RaceRecordEntry
    {
        public int Id { get; set; }
        public int Race { get; set; }
        public string Uid { get; set; } = "";
        public string Data { get; set; } = "";
        public string Frames { get; set; } = "";
        public string Pubtime { get; set; } = "";
    }

    public class StoreData
    {
        public long NextUid { get; set; } = 100001;
        public int NextRecordId { get; set; } = 1;
        public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, List<RaceRecordEntry>> Records { get; set; } = new Dictionary<string, List<RaceRecordEntry>>();
    }

    public class Store
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        readonly object gate = new object();
        readonly string file;
        StoreData d;

        public Store(string file)
        {
            this.file = file;
            d = File.Exists(file) ? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(file), Json) : null;
            d ??= new StoreData();
            d.Users ??= new Dictionary<string, string>();
            d.Records ??= new Dictionary<string, List<RaceRecordEntry>>();
        }

        public string NewUser()
        {
            lock (gate)
            {
                string id = (d.NextUid++).ToString();
                d.Users[id] = "";
                Write();
                return id;
            }
        }

        // The user's saved data ("" if none yet), or null if the uid is unknown.
        public string Load(string uid)
        {
            lock (gate)
                return uid != null && d.Users.TryGetValue(uid, out var data) ? data ?? "" : null;
        }

        // Saves may arrive out of order; the one with the highest checkID (the client counts its saves) is kept.
        public void Save(string uid, string data)
        {
            lock (gate)
            {
                if (d.Users.TryGetValue(uid, out var old) && CheckId(old) > CheckId(data)) return;
                d.Users[uid] = data ?? "";
                Write();
            }
        }

        static long CheckId(string data)
        {
            try { return JsonDocument.Parse(data).RootElement.GetProperty("checkID").GetInt64(); }
            catch (Exception) { return -1; }
        }

        public void AddRecord(int race, string uid, string data, string frames, string pubtime)
        {
            lock (gate)
            {
                string key = race.ToString();
                if (!d.Records.TryGetValue(key, out var list))
                    d.Records[key] = list = new List<RaceRecordEntry>();
                list.Add(new RaceRecordEntry { Id = d.NextRecordId++, Race = race, Uid = uid ?? "", Data = data ?? "", Frames = frames ?? "", Pubtime = pubtime });
                Write();
            }
        }

        // The best records of a race: smallest frames first, then oldest, at most max.
        public List<RaceRecordEntry> Best(int race, int max)
        {
            lock (gate)
            {
                var list = d.Records.TryGetValue(race.ToString(), out var l) ? new List<RaceRecordEntry>(l) : new List<RaceRecordEntry>();
                list.Sort((a, b) => Frames(a).CompareTo(Frames(b)) != 0 ? Frames(a).CompareTo(Frames(b)) : a.Id.CompareTo(b.Id));
                return list.Count > max ? list.GetRange(0, max) : list;
            }
        }

        static long Frames(RaceRecordEntry r) => long.TryParse(r.Frames, out var f) ? f : long.MaxValue;

        void Write()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            string tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(d, new JsonSerializerOptions(Json) { WriteIndented = true }));
            File.Move(tmp, file, true);
        }
    }
}
