// Stand-in for the game's web services (app status, weekly featured track, A/B tests, additional content,
// game events, receipt validation): one HttpListener on 127.0.0.1, routed by X-Original-Host + path.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace DrumsServer
{
    public class ReceivedEvent
    {
        public string InstallationId;
        public string EventType;
        public string Json;
    }

    public class ServerRequest
    {
        public string Method;
        public string Host;
        public string Path;
        public NameValueCollection Query;
        public string Body;
    }

    public class ServerResponse
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body;

        public static ServerResponse Json(JsonNode node)
        {
            return new ServerResponse { Body = Encoding.UTF8.GetBytes(node.ToJsonString()) };
        }
    }

    public class GameServer : IDisposable
    {
        public const string OriginalHostHeader = "X-Original-Host";
        public const string EventsPath = "/v1/events";

        // The SKU variations the game accepts and shows on its purchase pages (weekly, monthly, annual), less
        // subscription.annually.07.99.99 that billing does not register.
        public string[] PriceVariations =
        {
            "subscription.weekly.07.04.99", "subscription.weekly.07.07.99", "subscription.weekly.07.09.99",
            "subscription.monthly.00.12.99", "subscription.monthly.07.19.99", "subscription.monthly.07.29.99",
            "subscription.monthly.07.39.99", "subscription.annually.07.49.99",
            "subscription.annually.07.79.99"
        };
        public string[] OnboardingVariations = { "control", "variation_splashstore", "carousel_image_4" };
        // The app status answered; null answers an object without one.
        public string AppStatusValue = "deployed";

        private readonly List<(string Host, string Path, Func<ServerRequest, ServerResponse> Handler)> _routes;
        private readonly List<ReceivedEvent> _events = new List<ReceivedEvent>();
        private readonly List<string> _requests = new List<string>();
        private HttpListener _listener;

        public GameServer(string dataFolder = null)
        {
            Content = new ContentStore(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "Data"));
            _routes = new List<(string, string, Func<ServerRequest, ServerResponse>)>
            {
                ("app-status.example", "/remote-config-learning-drum", AppStatus),
                ("functions.example", "/weekly-featured-track-learning-drum", WeeklyFeaturedTrack),
                ("inapp-optimization.example", "/v1/inapp-optimization/resolve-variation", PriceVariation),
                ("dev.inapp-optimization.example", "/v1/inapp-optimization/resolve-variation", PriceVariation),
                ("abtest-api.example", "/v1", OnboardingVariation),
                ("content.example", "/content", ContentRoute),
                ("validation-server.example", "/0.4/in_app/validation/android", ReceiptValidation),
                ("dev.validation-server.example", "/0.4/in_app/validation/android", ReceiptValidation),
                ("events.example", EventsPath, ReceiveEvents),
                ("", "/_events", ListEvents)
            };
        }

        public ContentStore Content { get; }
        public string Url { get; private set; }
        public int Port { get; private set; }

        public List<ReceivedEvent> Events
        {
            get { lock (_events) return new List<ReceivedEvent>(_events); }
        }

        // "METHOD host/path?query" of every request received, in order.
        public List<string> Requests
        {
            get { lock (_requests) return new List<string>(_requests); }
        }

        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            Url = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(AcceptLoop);
            return Url;
        }

        public void Stop()
        {
            _listener?.Close();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task AcceptLoop()
        {
            HttpListener listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest raw = context.Request;
            var request = new ServerRequest
            {
                Method = raw.HttpMethod,
                Host = (raw.Headers[OriginalHostHeader] ?? raw.Url.Host).Split(':')[0].ToLowerInvariant(),
                Path = raw.Url.AbsolutePath,
                Query = HttpUtility.ParseQueryString(raw.Url.Query)
            };
            using (var reader = new StreamReader(raw.InputStream, Encoding.UTF8))
            {
                request.Body = reader.ReadToEnd();
            }
            lock (_requests) _requests.Add(request.Method + " " + request.Host + raw.Url.PathAndQuery);

            ServerResponse response;
            try
            {
                response = Route(request);
            }
            catch (Exception e)
            {
                response = new ServerResponse { Status = 400, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
            }
            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private ServerResponse Route(ServerRequest request)
        {
            // The server's own pages (no host) answer on any host.
            var route = _routes.FirstOrDefault(r => (r.Host == request.Host || r.Host == "") && r.Path == request.Path);
            if (route.Handler == null)
            {
                return new ServerResponse { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("Not found") };
            }
            return route.Handler(request);
        }

        private ServerResponse AppStatus(ServerRequest request)
        {
            return ServerResponse.Json(AppStatusValue == null ? new JsonObject() : new JsonObject { ["status"] = AppStatusValue });
        }

        // muted is what the game saves as its free_user config: never granted here.
        private static ServerResponse WeeklyFeaturedTrack(ServerRequest request)
        {
            return ServerResponse.Json(new JsonObject
            {
                ["id"] = "weekly-" + (request.Query["platform"] ?? "android"),
                ["key"] = "weekly_featured_track",
                ["display_name"] = "Weekly featured track",
                ["duration"] = 7,
                ["muted"] = false,
                ["preview"] = false,
                ["preferred_skin"] = "default"
            });
        }

        private ServerResponse PriceVariation(ServerRequest request)
        {
            JsonNode body = JsonNode.Parse(request.Body);
            int index = StableIndex((string)body["installation_id"], PriceVariations.Length);
            return ServerResponse.Json(new JsonObject
            {
                ["variation"] = PriceVariations[index],
                ["user_group_key"] = "group_" + index,
                ["test_id"] = (string)body["test_key"] ?? "test"
            });
        }

        private ServerResponse OnboardingVariation(ServerRequest request)
        {
            JsonNode body = JsonNode.Parse(request.Body);
            int index = StableIndex((string)body["installation_id"], OnboardingVariations.Length);
            return ServerResponse.Json(new JsonObject { ["key"] = OnboardingVariations[index] });
        }

        private ServerResponse ContentRoute(ServerRequest request)
        {
            string contentName = request.Query["cn"] ?? "";
            byte[] data;
            switch (request.Query["g"])
            {
                case "config":
                    data = Content.GetConfig();
                    break;
                case "asset-bundle":
                    data = Content.GetBundle();
                    break;
                case "sheets":
                    data = Content.GetSheetZip(Path.GetFileNameWithoutExtension(contentName));
                    break;
                default:
                    data = null;
                    break;
            }
            if (data == null)
            {
                return new ServerResponse { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("No content " + contentName) };
            }
            return new ServerResponse { ContentType = request.Query["g"] == "config" ? "application/json" : "application/octet-stream", Body = data };
        }

        // Receipts are never validated.
        private static ServerResponse ReceiptValidation(ServerRequest request)
        {
            var validations = new JsonArray();
            foreach (JsonNode inApp in JsonNode.Parse(request.Body)["in_apps"]?.AsArray() ?? new JsonArray())
            {
                validations.Add(new JsonObject { ["sku"] = (string)inApp["sku"], ["validated"] = false });
            }
            return ServerResponse.Json(new JsonObject { ["validation"] = validations });
        }

        private ServerResponse ReceiveEvents(ServerRequest request)
        {
            JsonArray events = JsonNode.Parse(request.Body)["events"].AsArray();
            lock (_events)
            {
                foreach (JsonNode node in events)
                {
                    _events.Add(new ReceivedEvent
                    {
                        InstallationId = (string)node["installation_id"],
                        EventType = (string)node["event_type"],
                        Json = node.ToJsonString()
                    });
                }
            }
            return ServerResponse.Json(new JsonObject { ["status"] = "ok", ["received"] = events.Count });
        }

        private ServerResponse ListEvents(ServerRequest request)
        {
            var list = new JsonArray();
            foreach (ReceivedEvent received in Events)
            {
                list.Add(JsonNode.Parse(received.Json));
            }
            return ServerResponse.Json(new JsonObject { ["events"] = list });
        }

        // FNV-1a: the same installation id always gets the same variation.
        private static int StableIndex(string key, int count)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(key ?? ""))
            {
                hash = (hash ^ b) * 16777619;
            }
            return (int)(hash % (uint)count);
        }
    }
}
