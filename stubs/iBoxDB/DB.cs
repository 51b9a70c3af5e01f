// Stand-in for the iBoxDB embedded database (iBoxDB.LocalServer.DB): tables held in memory, written whole as JSON text.
//
// File format: the file db<id>.box in the folder, the bytes of GetBuffer() and of DB(byte[]) are the same UTF-8 JSON
// (comments and trailing commas allowed when read). Every commit writes the whole file.
// {
//   "ids": { "0": 12 },                          // NewId counters (optional)
//   "tables": {
//     "Missions": {
//       "key": ["Id"],                           // key column(s)
//       "rows": [
//         {"Id": "0b7c4a52-3a55-4a0e-9d1e-3f1c2b7a9e01", "Enabled": true, "Number": 1, "Name": "Quiz"}
//       ]
//     },
//     "Configurations": {
//       "key": ["Id"],
//       "rows": [
//         {"Id": "5d0e...", "Name": "GlobalGame", "ConfigurationEntries": {"Questions": "...", "Time.Difficulty.1": {"$float": 30}}}
//       ]
//     }
//   }
// }
// A row holds the entity's public get/set properties that carry no NotColumn attribute, by exact name, as
// System.Text.Json writes them: Guid and DateTime as strings ("2024-05-01T10:00:00Z"), enums as numbers, DateTime?
// may be null; a missing column keeps the class default. Values of type object (Dictionary<string, object> columns)
// come back with their exact type: a string, true/false, null, an integer (int), a number with '.' or exponent
// (double), an object (Dictionary<string, object>), an array (List<object>), or a one-member tagged object:
// {"$long": 5}, {"$float": 1.5}, {"$guid": "0b7c..."}, {"$date": "2024-05-01T10:00:00Z"}.
// Table names are the entities' [Table] names; key Guids match in any letter case; a table the file lacks reads as empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using iBoxDB.LocalServer.DatabaseConfig;

namespace iBoxDB.LocalServer
{
    public partial class DB : IDisposable
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Converters = { new ValueConverter() },
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { DropNonColumns } }
        };

        internal Dictionary<string, Table> Tables = new Dictionary<string, Table>();
        internal long Version;
        private readonly Dictionary<byte, long> ids = new Dictionary<byte, long>();
        private readonly string path;
        private Config config;

        public DB(string folder) : this(1, folder)
        {
        }

        public DB(long id, string folder)
        {
            path = Path.Combine(folder, "db" + id + ".box");
            if (File.Exists(path))
            {
                Load(File.ReadAllBytes(path));
            }
        }

        /// <summary>A database held in memory only; an empty buffer gives an empty database.</summary>
        public DB(byte[] buffer)
        {
            Load(buffer);
        }

        public Config GetConfig()
        {
            return config ?? (config = new Config(this));
        }

        /// <summary>Memory settings of the real store; nothing to set here.</summary>
        public void MinConfig()
        {
        }

        public AutoBox Open(int unused = 0)
        {
            return new AutoBox(this);
        }

        /// <summary>Every commit has already written the file, so nothing is left to release.</summary>
        public void Dispose()
        {
        }

        public Dictionary<string, object> GetSchemata()
        {
            return Tables.ToDictionary(t => t.Key, t => (object)t.Value.Key.ToArray());
        }

        /// <summary>The file image: indented JSON with one row a line.</summary>
        public byte[] GetBuffer()
        {
            StringBuilder text = new StringBuilder("{\n  \"ids\": ");
            text.Append(JsonSerializer.Serialize(ids.ToDictionary(id => id.Key.ToString(), id => id.Value)));
            text.Append(",\n  \"tables\": {");
            string separator = "\n";
            foreach (var table in Tables)
            {
                text.Append(separator).Append("    ").Append(JsonSerializer.Serialize(table.Key, Options));
                text.Append(": {\n      \"key\": ").Append(JsonSerializer.Serialize(table.Value.Key, Options)).Append(",\n      \"rows\": [");
                text.Append(string.Join(",", table.Value.Rows.Select(row => "\n        " + row.ToJsonString(Options))));
                text.Append(table.Value.Rows.Count > 0 ? "\n      ]\n    }" : "]\n    }");
                separator = ",\n";
            }
            return Encoding.UTF8.GetBytes(text.Append("\n  }\n}\n").ToString());
        }

        internal CommitResult Commit(Dictionary<string, Table> tables, long version)
        {
            if (version != Version)
            {
                return new CommitResult("DB: another box committed since this box was opened");
            }
            Tables = tables;
            Version++;
            Save();
            return CommitResult.OK;
        }

        internal long NextId(byte name, long step)
        {
            long id;
            ids.TryGetValue(name, out id);
            return ids[name] = id + step;
        }

        internal void Save()
        {
            if (path != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllBytes(path, GetBuffer());
            }
        }

        private void Load(byte[] buffer)
        {
            if (buffer.Length == 0)
            {
                return;
            }
            JsonNode root = JsonNode.Parse(buffer, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            foreach (var table in (JsonObject)root["tables"] ?? new JsonObject())
            {
                Table loaded = new Table(table.Value["key"].Deserialize<string[]>());
                foreach (JsonNode row in (JsonArray)table.Value["rows"] ?? new JsonArray())
                {
                    loaded.Rows.Add(row.AsObject());
                }
                Tables[table.Key] = loaded;
            }
            foreach (var id in (JsonObject)root["ids"] ?? new JsonObject())
            {
                ids[byte.Parse(id.Key)] = (long)id.Value;
            }
        }

        // Columns are the public get/set properties without a NotColumn attribute (navigation properties derive from it).
        private static void DropNonColumns(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo property = info.Properties[i];
                if (property.Get == null || property.Set == null || (property.AttributeProvider != null && property.AttributeProvider.IsDefined(typeof(NotColumn), true)))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }
    }
}
