// Stand-in for the Unity engine's WWW (a real, synchronous HTTP GET) and AssetBundles (JSON bundle files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // Fetched when constructed, done from the next frame on, as a real request never ends at once. STANDIN_HOSTS ("name=127.0.0.1:8123,...") sends a listed host to the address it gives.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        public string url { get; }
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        readonly int m_frame = Time.frameCount;
        public bool isDone => Time.frameCount > m_frame;
        /// <summary>
        /// Always 1 here, unlike Unity, which reports how much of the download has arrived.
        /// </summary>
        public float progress => 1f;
        public override bool keepWaiting => !isDone;
        public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();

        public WWW(string url)
        {
            this.url = url;
            try
            {
                var uri = Map(new Uri(url));
                if (uri.IsFile) { bytes = File.ReadAllBytes(uri.LocalPath); return; }
                using (var response = s_client.GetAsync(uri).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception e) { error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message; }
        }

        static Uri Map(Uri uri)
        {
            foreach (var pair in (Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=');
                if (parts.Length != 2 || !string.Equals(parts[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                var address = parts[1].Trim().Split(':');
                var b = new UriBuilder(uri) { Host = address[0] };
                if (address.Length > 1) b.Port = int.Parse(address[1]);
                return b.Uri;
            }
            // The reserved .example names never resolve: fail as a lookup would, without asking the network.
            if (uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase)) throw new Exception("Name or service not known (" + uri.Host + ")");
            return uri;
        }

        /// <summary>
        /// Frees nothing here, while Unity releases the request on Dispose.
        /// </summary>
        public void Dispose() { }
    }

    // A bundle file is JSON: {"assets": {"<name>": "<text>"}} or, for the manifest, {"AssetBundleManifest": {"<bundle>": ["<dependency>", ...]}}.
    public class AssetBundle : Object
    {
        internal static readonly Dictionary<string, AssetBundle> s_loaded = new Dictionary<string, AssetBundle>();
        JObject m_json;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            var name = Path.GetFileName(path);
            if (s_loaded.ContainsKey(name)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            try { return s_loaded[name] = new AssetBundle { name = name, m_json = JObject.Parse(File.ReadAllText(path)) }; }
            catch (Exception e) { Debug.LogError("Failed to read data for the AssetBundle '" + path + "': " + e.Message); return null; }
        }

        /// <summary>
        /// The bundle is read in full during this call, and the request only reports done one frame
        /// later, unlike Unity, which loads in the background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (m_json["AssetBundleManifest"] is JObject manifest && name.Equals("AssetBundleManifest", StringComparison.OrdinalIgnoreCase))
                return new AssetBundleManifest(manifest.Properties().ToDictionary(p => p.Name, p => p.Value.ToObject<string[]>())) { name = "AssetBundleManifest" };
            var asset = (m_json["assets"] as JObject)?.Properties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (asset == null) return null;
            if (StandInEngine.Registered.TryGetValue(this.name + "/" + asset.Name, out var o))
                return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(o) ? o : null;
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset((string)asset.Value) { name = asset.Name } : null;
        }

        /// <summary>
        /// unloadAllLoadedObjects is ignored, so assets already returned stay usable, unlike Unity,
        /// where true destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            s_loaded.Remove(name);
            m_destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) : base(1) => assetBundle = bundle;
        public AssetBundle assetBundle { get; }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> m_dependencies;
        internal AssetBundleManifest(Dictionary<string, string[]> dependencies) => m_dependencies = dependencies;
        public string[] GetAllAssetBundles() => m_dependencies.Keys.ToArray();
        public string[] GetDirectDependencies(string assetBundleName) => m_dependencies.TryGetValue(assetBundleName, out var d) ? d.ToArray() : new string[0];
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            void Walk(string n) { foreach (var d in GetDirectDependencies(n)) if (!all.Contains(d)) { all.Add(d); Walk(d); } }
            Walk(assetBundleName);
            return all.ToArray();
        }
    }
}

namespace UnityEngine.Networking
{
    // The project names this namespace only in using directives.
    internal static class NetworkingNamespace { }
}
