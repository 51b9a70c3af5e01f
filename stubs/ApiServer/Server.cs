// Stand-in for the game's server: the JSON:API routes the framework calls (token, time, a user's groups, a game's organisations, session uploads) over HttpListener on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace ApiServer
{
    public class Server : IDisposable
    {
        private static readonly string[] sessionPaths =
        {
            "game-application-sessions", "game-player-sessions", "game-mission-sessions", "game-objective-sessions"
        };

        private HttpListener listener;

        public Server() : this(Path.Combine(AppContext.BaseDirectory, "accounts.json"))
        {
        }

        public Server(string accountsPath)
        {
            Accounts = Accounts.Load(accountsPath);
        }

        public Accounts Accounts { get; private set; }

        /// <summary>
        /// Every uploaded session resource (the "data" member of the last PUT), by id.
        /// </summary>
        public ConcurrentDictionary<string, JsonObject> Sessions { get; } = new ConcurrentDictionary<string, JsonObject>();

        /// <summary>
        /// The tokens handed out by POST token/, each with the id of its user.
        /// </summary>
        public ConcurrentDictionary<string, string> Tokens { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// One "METHOD path status" line per answered request, in order.
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public int Port { get; private set; }

        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        /// <summary>
        /// Listens on 127.0.0.1; port 0 picks a free one. Returns the port.
        /// </summary>
        public int Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Port = port;
            Listen(listener);
            return port;
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private async void Listen(HttpListener from)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await from.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            int status;
            JsonObject document;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                (status, document) = Answer(request.HttpMethod, path, request.Headers["Authorization"], body);
            }
            catch (JsonException e)
            {
                (status, document) = Error(400, "Bad Request", "The body is not JSON: " + e.Message);
            }

            var bytes = Encoding.UTF8.GetBytes(document.ToJsonString());
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/vnd.api+json";
            // No kept-alive connections: after Stop one could still take a request and answer it empty.
            response.KeepAlive = false;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();

            var line = request.HttpMethod + " " + path + " " + status;
            Requests.Enqueue(line);
            Console.WriteLine(line);
        }

        private (int, JsonObject) Answer(string method, string path, string authorization, string body)
        {
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (method == "POST" && parts.Length == 1 && parts[0] == "token")
            {
                return PostToken(body);
            }
            if (method == "GET" && parts.Length == 1 && parts[0] == "time")
            {
                var time = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFF'Z'", CultureInfo.InvariantCulture);
                return (200, new JsonObject { ["meta"] = new JsonObject { ["time"] = time } });
            }
            if (method == "GET" && parts.Length == 3 && parts[0] == "users" && parts[2] == "groups")
            {
                return GetUserGroups(parts[1], UserOf(authorization));
            }
            if (method == "GET" && parts.Length == 3 && parts[0] == "games" && parts[2] == "organisations")
            {
                return GetGameOrganisations(parts[1], UserOf(authorization));
            }
            if (method == "PUT" && parts.Length == 2 && sessionPaths.Contains(parts[0]))
            {
                return PutSession(parts[0], parts[1], body);
            }
            return Error(404, "Not Found", "No route for " + method + " " + path + ".");
        }

        private (int, JsonObject) PostToken(string body)
        {
            var meta = (JsonNode.Parse(body) as JsonObject)?["meta"] as JsonObject;
            var emailAddress = Text(meta, "emailAddress");
            var password = Text(meta, "password");
            if (emailAddress == null || password == null)
            {
                return Error(400, "Bad Request", "meta.emailAddress and meta.password are required.");
            }
            var user = Accounts.FindUser(emailAddress, password);
            if (user == null)
            {
                return Error(401, "Unauthorized", "Wrong e-mail address or password.");
            }

            // 48 hex digits: not read as a Guid or a date by the client's meta parser.
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            Tokens[token] = user.Id;
            var data = Resource("user", user.Id, user.DisplayName);
            return (200, new JsonObject { ["data"] = data, ["meta"] = new JsonObject { ["token"] = token } });
        }

        private (int, JsonObject) GetUserGroups(string userId, string tokenUserId)
        {
            if (tokenUserId == null || !SameId(tokenUserId, userId))
            {
                return Error(401, "Unauthorized", "A bearer token of this user is required.");
            }
            var user = Accounts.Users.First(u => SameId(u.Id, tokenUserId));
            var groups = user.Groups.Select(id => Accounts.Groups.First(g => SameId(g.Id, id))).ToList();

            var data = new JsonArray();
            foreach (var group in groups)
            {
                var resource = Resource("group", group.Id, group.DisplayName);
                var link = new JsonObject { ["type"] = "organisation", ["id"] = group.Organisation };
                resource["relationships"] = new JsonObject { ["organisation"] = new JsonObject { ["data"] = link } };
                data.Add(resource);
            }
            var included = new JsonArray();
            foreach (var organisationId in groups.Select(g => g.Organisation).Distinct())
            {
                included.Add(OrganisationResource(organisationId));
            }
            return (200, new JsonObject { ["data"] = data, ["included"] = included });
        }

        private (int, JsonObject) GetGameOrganisations(string gameId, string tokenUserId)
        {
            if (tokenUserId == null)
            {
                return Error(401, "Unauthorized", "A bearer token is required.");
            }
            var game = Accounts.Games.FirstOrDefault(g => SameId(g.Id, gameId));
            if (game == null)
            {
                return Error(404, "Not Found", "No game " + gameId + ".");
            }
            var data = new JsonArray();
            foreach (var organisationId in game.Organisations)
            {
                data.Add(OrganisationResource(organisationId));
            }
            return (200, new JsonObject { ["data"] = data });
        }

        private (int, JsonObject) PutSession(string path, string id, string body)
        {
            var data = (JsonNode.Parse(body) as JsonObject)?["data"] as JsonObject;
            if (data == null)
            {
                return Error(400, "Bad Request", "The body holds no data object.");
            }
            var type = path.Substring(0, path.Length - 1);
            if (Text(data, "type") != type || Text(data, "id") != id)
            {
                return Error(409, "Conflict", "The resource must have type " + type + " and id " + id + ".");
            }
            Sessions[id] = (JsonObject)data.DeepClone();
            return (200, new JsonObject { ["data"] = data.DeepClone() });
        }

        private JsonObject OrganisationResource(string id)
        {
            var organisation = Accounts.Organisations.First(o => SameId(o.Id, id));
            return Resource("organisation", organisation.Id, organisation.DisplayName);
        }

        private static JsonObject Resource(string type, string id, string displayName)
        {
            return new JsonObject
            {
                ["type"] = type,
                ["id"] = id,
                ["attributes"] = new JsonObject { ["displayName"] = displayName }
            };
        }

        /// <summary>
        /// The user id of a known "Bearer &lt;token&gt;" (scheme in any case), else null.
        /// </summary>
        private string UserOf(string authorization)
        {
            const string scheme = "Bearer ";
            string userId;
            if (authorization == null || !authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase)
                || !Tokens.TryGetValue(authorization.Substring(scheme.Length).Trim(), out userId))
            {
                return null;
            }
            return userId;
        }

        private static bool SameId(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static string Text(JsonObject node, string name)
        {
            string text;
            return node != null && node[name] is JsonValue value && value.TryGetValue(out text) ? text : null;
        }

        private static (int, JsonObject) Error(int status, string title, string detail)
        {
            var error = new JsonObject { ["status"] = status.ToString(), ["title"] = title, ["detail"] = detail };
            return (status, new JsonObject { ["errors"] = new JsonArray(error) });
        }
    }
}
