// Stand-in for Unity's Resources and TextAsset: files under <dataPath>/Resources and host folders, host-registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text
        {
            get
            {
                var b = bytes ?? new byte[0];
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".bytes" };
        static readonly string[] audioExtensions = { ".wav" };

        internal static readonly List<string> folders = new List<string>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();

        // Later-added host folders first, then <dataPath>/Resources.
        static List<string> Roots()
        {
            var roots = new List<string>();
            for (int i = folders.Count - 1; i >= 0; i--) roots.Add(folders[i]);
            if (!string.IsNullOrEmpty(Host.DataPath)) roots.Add(Path.Combine(Host.DataPath, "Resources"));
            return roots;
        }

        static string FindFile(string path, string[] extensions)
        {
            foreach (var root in Roots())
                foreach (var ext in extensions)
                {
                    var file = Path.Combine(root, path + ext);
                    if (File.Exists(file)) return file;
                }
            return null;
        }

        static Object FromFile(string file, bool text)
        {
            Object asset;
            if (files.TryGetValue(file, out asset) && asset != null) return asset;
            if (text) asset = new TextAsset { bytes = File.ReadAllBytes(file), name = Path.GetFileNameWithoutExtension(file) };
            else asset = AudioClip.FromFile(file);
            return files[file] = asset;
        }

        static GameObject Prefab(string path)
        {
            GameObject root;
            if (prefabs.TryGetValue(path, out root) && root != null) return root;
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            Engine.assetDepth++;
            try { root = build(); }
            finally { Engine.assetDepth--; }
            if (root != null) root.name = path.Substring(path.LastIndexOf('/') + 1);
            return prefabs[path] = root;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var root = Prefab(path);
                if (root != null) return typeof(Component).IsAssignableFrom(type) ? root.GetComponent(type) : root;
            }
            string file;
            // Only .txt and .bytes files become text assets and only .wav files become audio clips
            // here, whereas Unity loads any imported asset type under a Resources folder.
            if (type.IsAssignableFrom(typeof(TextAsset)) && (file = FindFile(path, textExtensions)) != null) return FromFile(file, true);
            if (type.IsAssignableFrom(typeof(AudioClip)) && (file = FindFile(path, audioExtensions)) != null) return FromFile(file, false);
            return null;
        }

        // The assets of the given type directly in the folder, by name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Names come only from files on disk, so a prefab registered with the host but with no
            // file of its name is not returned, unlike Unity, whose LoadAll includes prefabs in
            // the folder.
            var names = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var root in Roots())
            {
                var dir = Path.Combine(root, path);
                if (Directory.Exists(dir))
                    foreach (var f in Directory.GetFiles(dir)) names.Add(Path.GetFileNameWithoutExtension(f));
            }
            var result = new List<T>();
            var folder = path.Trim('/');
            foreach (var name in names)
            {
                var asset = Load(folder.Length == 0 ? name : folder + "/" + name, typeof(T)) as T;
                if (asset != null) result.Add(asset);
            }
            return result.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in new List<KeyValuePair<string, Object>>(files))
                if (ReferenceEquals(pair.Value, assetToUnload)) files.Remove(pair.Key);
        }

        /// <summary>
        /// This stub frees nothing and returns a fresh operation, while Unity unloads assets no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset()
        {
            folders.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            foreach (var asset in files.Values) asset.destroyed = true;
            files.Clear();
        }
    }
}
