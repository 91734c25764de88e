// Stand-in for Unity's ScriptableObject, TextAsset and Resources: host-registered objects and TextAssets read from a data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            MagicMethods.Call(so, "Awake");
            MagicMethods.Call(so, "OnEnable");
            return so;
        }
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(byte[] bytes, string name)
        {
            _bytes = bytes;
            this.name = name;
        }

        public byte[] bytes => _bytes;

        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, TextAsset> _loaded = new Dictionary<string, TextAsset>();

        // Folder of the shipped data: Load("i18n/English") reads DataFolder/i18n/English.<any extension>.
        public static string DataFolder { get; set; } = DefaultDataFolder;

        private static string DefaultDataFolder => Path.Combine(AppContext.BaseDirectory, "Resources");

        // Host: an object (e.g. a prefab GameObject) that Load(path) returns.
        public static void Register(string path, Object obj) => _registered[path] = obj;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (_registered.TryGetValue(path, out var obj) && obj)
            {
                if (type.IsInstanceOfType(obj))
                {
                    return obj;
                }
                if (obj is GameObject go && typeof(Component).IsAssignableFrom(type))
                {
                    return go.GetComponent(type);
                }
                return null;
            }
            // Files on disk load only as TextAsset, so other asset kinds such as textures or audio
            // clips give null here unless registered, while Unity loads them from Resources too.
            if (!type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            if (_loaded.TryGetValue(path, out var cached))
            {
                return cached;
            }
            var file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            var asset = new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
            _loaded[path] = asset;
            return asset;
        }

        // The data file for a Resources path (any extension but .meta), or null.
        public static string FindFile(string path)
        {
            var full = Path.Combine(DataFolder, path.Replace('\\', '/'));
            var dir = Path.GetDirectoryName(full);
            if (dir == null || !Directory.Exists(dir))
            {
                return null;
            }
            var baseName = Path.GetFileName(full);
            return Directory.GetFiles(dir)
                .Where(f => !f.EndsWith(".meta") && (Path.GetFileNameWithoutExtension(f) == baseName || Path.GetFileName(f) == baseName))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        internal static void ResetState()
        {
            _registered.Clear();
            _loaded.Clear();
            DataFolder = DefaultDataFolder;
        }
    }
}
