// Stand-in for the listing web server's request handling: data files by URL path, and the carousel catalogue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ListingStub
{
    /// <summary>
    /// Serves a data folder over HTTP for any host name: the URL path (host ignored, query ignored)
    /// names a file under the data folder, e.g. http://welvonia.com/_data/Data/Plans/LIST_1/PLSE_2/PLSE_2.reid2
    /// is dataFolder/_data/Data/Plans/LIST_1/PLSE_2/PLSE_2.reid2. A query holding option=variations,
    /// products, categories or suppliers is a catalogue request, built from catalogueFile.
    /// </summary>
    public class ListingServer
    {
        public string dataFolder;
        public string catalogueFile = "catalogue.json";
        public int port;
        /// <summary>
        /// Called once per request with "METHOD url -> status", when set.
        /// </summary>
        public Action<string> Log;
        /// <summary>
        /// Every request's path and query ("/_data/...?option=products"), in arrival order.
        /// </summary>
        public List<string> requests = new List<string>();

        HttpListener listener;
        Thread thread;

        public ListingServer(string dataFolder)
        {
            this.dataFolder = Path.GetFullPath(dataFolder);
        }

        /// <summary>
        /// Starts listening; port 0 picks a free port. Returns the port.
        /// </summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                port = FreePort();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            try
            {
                listener.Start();
            }
            catch (HttpListenerException)
            {
                // Any-host prefixes may need rights the user lacks: loopback names only then.
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Start();
            }
            this.port = port;
            thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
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

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Listen()
        {
            HttpListener l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                string raw = context.Request.RawUrl;
                // A proxied request names the whole URL; only its path and query count.
                if (raw.StartsWith("http://") || raw.StartsWith("https://"))
                {
                    raw = new Uri(raw).PathAndQuery;
                }
                string path = raw;
                string query = string.Empty;
                int q = raw.IndexOf('?');
                if (q >= 0)
                {
                    path = raw.Substring(0, q);
                    query = raw.Substring(q + 1);
                }
                path = Uri.UnescapeDataString(path);
                lock (requests)
                {
                    requests.Add(raw);
                }

                int status;
                string option = GetOption(query);
                if (option != null)
                {
                    status = AnswerCatalogue(context.Response, option);
                }
                else
                {
                    status = AnswerFile(context.Response, path);
                }
                if (Log != null)
                {
                    Log(context.Request.HttpMethod + " " + context.Request.RawUrl + " -> " + status);
                }
            }
            catch (Exception e)
            {
                if (Log != null)
                {
                    Log("error: " + e.Message);
                }
                try
                {
                    Send(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes("500 Server Error: " + e.Message));
                }
                catch (Exception)
                {
                }
            }
        }

        static string GetOption(string query)
        {
            foreach (string pair in query.Split('&'))
            {
                if (pair.StartsWith("option="))
                {
                    return pair.Substring(7);
                }
            }
            return null;
        }

        int AnswerFile(HttpListenerResponse response, string path)
        {
            string file = Path.GetFullPath(Path.Combine(dataFolder, path.TrimStart('/')));
            if (!file.StartsWith(dataFolder + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                return Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("404 Not Found: " + path));
            }
            return Send(response, 200, ContentType(file), File.ReadAllBytes(file));
        }

        static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
            case ".json":
            case ".reid2":
            case ".pln":
                return "application/json";
            case ".txt":
                return "text/plain";
            case ".png":
                return "image/png";
            case ".jpg":
            case ".jpeg":
                return "image/jpeg";
            }
            return "application/octet-stream";
        }

        /// <summary>
        /// Builds one list of the catalogue in the shape the carousel parses, every value a string
        /// as the original database answers gave them.
        /// </summary>
        int AnswerCatalogue(HttpListenerResponse response, string option)
        {
            string file = Path.Combine(dataFolder, catalogueFile);
            if (!File.Exists(file))
            {
                return Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("404 Not Found: " + catalogueFile));
            }
            JsonNode cat = JsonNode.Parse(File.ReadAllText(file));
            JsonArray list = new JsonArray();
            string key;
            if (option == "variations")
            {
                key = "Variations";
                foreach (JsonNode p in cat["products"].AsArray())
                {
                    foreach (JsonNode v in p["variations"].AsArray())
                    {
                        // A variation without its own image shows its product's.
                        list.Add(new JsonObject {
                            ["Name"] = Str(v["name"]),
                            ["VarID"] = Str(v["id"]),
                            ["ProdID"] = Str(p["id"]),
                            ["ImageFile"] = v["image"] != null ? Str(v["image"]) : Str(p["image"])
                        });
                    }
                }
            }
            else if (option == "products")
            {
                key = "Products";
                foreach (JsonNode p in cat["products"].AsArray())
                {
                    list.Add(new JsonObject {
                        ["Name"] = Str(p["name"]),
                        ["ProdID"] = Str(p["id"]),
                        ["CatID"] = Str(p["category"]),
                        ["SupID"] = Str(p["supplier"]),
                        ["Description"] = Str(p["description"]),
                        ["ImageFile"] = Str(p["image"])
                    });
                }
            }
            else if (option == "categories")
            {
                key = "Categories";
                foreach (JsonNode c in cat["categories"].AsArray())
                {
                    list.Add(new JsonObject {
                        ["Name"] = Str(c["name"]),
                        ["ID"] = Str(c["id"]),
                        ["ImageFile"] = Str(c["image"])
                    });
                }
            }
            else if (option == "suppliers")
            {
                key = "Suppliers";
                foreach (JsonNode s in cat["suppliers"].AsArray())
                {
                    list.Add(new JsonObject {
                        ["Name"] = Str(s["name"]),
                        ["ID"] = Str(s["id"]),
                        ["Description"] = Str(s["description"]),
                        ["Telephone"] = Str(s["telephone"]),
                        ["Website"] = Str(s["website"]),
                        ["ImageFile"] = Str(s["image"])
                    });
                }
            }
            else
            {
                return Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("404 Unknown option: " + option));
            }
            JsonObject answer = new JsonObject();
            answer[key] = list;
            return Send(response, 200, "application/json", Encoding.UTF8.GetBytes(answer.ToJsonString()));
        }

        static string Str(JsonNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        static int Send(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.AddHeader("Access-Control-Allow-Origin", "*");
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
            return status;
        }

        /// <summary>
        /// The data folder beside Server.csproj, searched upward from the program's base directory,
        /// then from the current directory (also as stubs/Server/data below a folder on the way), else
        /// the one recorded at build time.
        /// </summary>
        public static string DefaultDataFolder()
        {
            foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                DirectoryInfo dir = new DirectoryInfo(start);
                while (dir != null)
                {
                    string data = Path.Combine(dir.FullName, "data");
                    if (File.Exists(Path.Combine(dir.FullName, "Server.csproj")) && Directory.Exists(data))
                    {
                        return data;
                    }
                    data = Path.Combine(dir.FullName, "stubs", "Server", "data");
                    if (Directory.Exists(data))
                    {
                        return data;
                    }
                    dir = dir.Parent;
                }
            }
            foreach (object a in typeof(ListingServer).Assembly.GetCustomAttributes(typeof(AssemblyMetadataAttribute), false))
            {
                AssemblyMetadataAttribute meta = (AssemblyMetadataAttribute)a;
                if (meta.Key == "DataFolder" && Directory.Exists(meta.Value))
                {
                    return meta.Value;
                }
            }
            return null;
        }
    }
}
