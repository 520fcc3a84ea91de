// Stands in for Unity's WWW and AssetBundle: loads finish at once (http(s), file://, page-relative URLs); bundles are plain text lists of placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// WWW reads its whole body synchronously in the constructor, from a file or over HTTP, and
    /// only delays isDone by PlayerHost.DownloadFrames frames. The asset bundle is parsed from the
    /// body text once, on first read. AssetBundle builds a placeholder asset on the first load of
    /// each line and caches it until it is destroyed or the bundle is unloaded.
    /// </summary>
    public class WWW : IDisposable
    {
        // One client for every request; its proxy comes from the environment (http_proxy).
        static HttpClient s_Client;

        public readonly string url;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        AssetBundle m_Bundle;
        bool m_BundleRead;

        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            m_ReadyFrame = Time.frameCount + PlayerHost.DownloadFrames;
            Load();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        // The body is read at once; isDone waits PlayerHost.DownloadFrames frames, as a slow network would.
        int m_ReadyFrame;
        public bool isDone { get { return Time.frameCount >= m_ReadyFrame; } }
        public string error { get { return m_Error; } }

        public string text
        {
            get
            {
                using (StreamReader r = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                {
                    return r.ReadToEnd();
                }
            }
        }

        // The PNG/JPEG size read from the body, else (or on a failed load) Unity's 8x8 stand-in;
        // as in Unity, each read makes a new texture.
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(8, 8);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex == null) return;
            if (m_Error != null || !tex.LoadImage(m_Bytes)) tex.Resize(8, 8);
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_BundleRead)
                {
                    m_BundleRead = true;
                    m_Bundle = m_Error == null ? AssetBundle.Parse(text, url) : null;
                }
                return m_Bundle;
            }
        }

        /// <summary>
        /// Disposing does nothing here, whereas Unity's Dispose aborts the request and frees its
        /// data.
        /// </summary>
        public void Dispose() { }

        void Load()
        {
            string u = url ?? "";
            if (u.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                Uri baseUri;
                Uri resolved;
                if (!string.IsNullOrEmpty(Application.absoluteURL) && Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out baseUri)
                    && Uri.TryCreate(baseUri, u, out resolved))
                {
                    u = resolved.AbsoluteUri;
                }
                else
                {
                    m_Error = "<url> malformed";
                    return;
                }
            }
            if (u.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                LoadFile(Uri.UnescapeDataString(u.Substring(7)));
            }
            else if (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || u.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                LoadHttp(u);
            }
            else
            {
                m_Error = "Unsupported protocol";
            }
        }

        void LoadFile(string path)
        {
            if (path.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase)) path = path.Substring(9);
            if (!Path.IsPathRooted(path)) path = Path.Combine(Directory.GetCurrentDirectory(), path);
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                m_Error = "Couldn't open file " + path;
            }
        }

        void LoadHttp(string u)
        {
            if (s_Client == null)
            {
                s_Client = new HttpClient(new HttpClientHandler { UseProxy = true });
                s_Client.Timeout = TimeSpan.FromSeconds(30);
            }
            try
            {
                using (HttpResponseMessage resp = s_Client.GetAsync(u).GetAwaiter().GetResult())
                {
                    m_Bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Bytes = new byte[0];
                m_Error = e is System.Threading.Tasks.TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }
    }

    public class AssetBundleRequest
    {
        public Object asset;
        public Object[] allAssets = new Object[0];
    }

    // A text bundle: one asset a line, "GameObject <name>" or "Material <name>". Loaded assets are blank placeholders;
    // a GameObject line may go on with "; Animation <clip name> <length>" and "; <script class>" parts, components its prefab carries.
    public class AssetBundle : Object
    {
        readonly List<string> m_Types = new List<string>();
        readonly List<string> m_Names = new List<string>();
        readonly List<string[]> m_Parts = new List<string[]>();
        readonly Dictionary<int, Object> m_Loaded = new Dictionary<int, Object>();
        bool m_Unloaded;

        AssetBundle() { }

        internal static AssetBundle Parse(string text, string url)
        {
            List<string> types = new List<string>(), names = new List<string>();
            List<string[]> parts = new List<string[]>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                int sp = line.IndexOf(' ');
                string kind = sp > 0 ? line.Substring(0, sp) : line;
                string[] rest = (sp > 0 ? line.Substring(sp + 1) : "").Split(';');
                string assetName = rest[0].Trim();
                if ((kind != "GameObject" && kind != "Material") || assetName.Length == 0) return null;
                for (int i = 1; i < rest.Length; i++)
                {
                    rest[i] = rest[i].Trim();
                    if (kind != "GameObject" || Clip(rest[i]) == null && ScriptType(rest[i]) == null) return null;
                }
                types.Add(kind);
                names.Add(assetName);
                parts.Add(rest);
            }
            if (names.Count == 0) return null;
            AssetBundle bundle = new AssetBundle();
            bundle.m_Types.AddRange(types);
            bundle.m_Names.AddRange(names);
            bundle.m_Parts.AddRange(parts);
            bundle.name = url != null ? Path.GetFileName(url) : "";
            return bundle;
        }

        // Lower-cased, as Unity gives asset names.
        public string[] GetAllAssetNames()
        {
            if (m_Unloaded) return new string[0];
            string[] n = new string[m_Names.Count];
            for (int i = 0; i < n.Length; i++) n[i] = m_Names[i].ToLowerInvariant();
            return n;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Unloaded || name == null) return null;
            for (int i = 0; i < m_Names.Count; i++)
            {
                if (!string.Equals(m_Names[i], name, StringComparison.OrdinalIgnoreCase)) continue;
                Type kind = m_Types[i] == "GameObject" ? typeof(GameObject) : typeof(Material);
                if (!type.IsAssignableFrom(kind)) continue;
                Object asset;
                if (!m_Loaded.TryGetValue(i, out asset) || asset == null)
                {
                    asset = kind == typeof(GameObject) ? (Object)MakeGameObject(m_Names[i], m_Parts[i]) : MakeMaterial(m_Names[i]);
                    m_Loaded[i] = asset;
                }
                return asset;
            }
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object a = LoadAsset(name, type);
            // The load happens at once, so the request is already complete when returned; Unity's
            // LoadAssetAsync finishes over later frames.
            return new AssetBundleRequest { asset = a, allAssets = a != null ? new Object[] { a } : new Object[0] };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Loaded.Values) if (o != null) Object.Destroy(o);
            }
            m_Loaded.Clear();
            m_Unloaded = true;
        }

        // A prefab placeholder: an asset object, out of the scene until instantiated, with the line's clip and scripts.
        static GameObject MakeGameObject(string assetName, string[] parts)
        {
            // Whatever its line names, every GameObject asset gets the same Rigidbody,
            // BoxCollider, cube mesh and Standard material, before the line's clips and scripts
            // are added.
            GameObject go = PlayerHost.NewAsset(assetName);
            go.AddComponent<Rigidbody>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.CreateCube();
            Material mat = new Material(Shader.Find("Standard"));
            mat.name = assetName;
            go.AddComponent<MeshRenderer>().sharedMaterial = mat;
            for (int i = 1; i < parts.Length; i++)
            {
                AnimationClip clip = Clip(parts[i]);
                if (clip == null)
                    go.AddComponent(ScriptType(parts[i]));
                else
                    (go.GetComponent<Animation>() ?? go.AddComponent<Animation>()).AddClip(clip, clip.name);
            }
            return go;
        }

        // "Animation <clip name> <length>" as a clip, else null.
        static AnimationClip Clip(string part)
        {
            int cut = part.LastIndexOf(' ');
            float length;
            if (!part.StartsWith("Animation ") || cut <= 10 || !float.TryParse(part.Substring(cut + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out length)) return null;
            return new AnimationClip { name = part.Substring(10, cut - 10).Trim(), length = length };
        }

        // A component class of the loaded scripts, by name.
        static Type ScriptType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        static Material MakeMaterial(string assetName)
        {
            Material mat = new Material(Shader.Find(""));
            mat.name = assetName;
            return mat;
        }
    }
}
