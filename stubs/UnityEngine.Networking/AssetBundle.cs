// Stand-in for Unity's AssetBundle, in a plain format of its own: a zip whose entries are the assets, named by
// their file name without extension (case-insensitive, as Unity matches asset names):
//   NAME.asset.json  an object asset (ScriptableObject): {"$type": "Full.Type.Name", field: value, ...} read with
//                    Unity's field rules (public or [SerializeField] fields); a field holding another asset of the
//                    bundle is written {"$ref": "OTHER-NAME"};
//   NAME.EXT         any other entry is a TextAsset named NAME holding the entry's bytes.
// The game server stand-in (stubs/Server/ContentStore.cs) writes the additional-content bundle this way.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private const string ObjectSuffix = ".asset.json";

        private readonly Dictionary<string, (string File, byte[] Data)> _entries =
            new Dictionary<string, (string, byte[])>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private readonly JsonSerializer _serializer;

        private AssetBundle()
        {
            _serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new UnityFieldResolver() });
            _serializer.Converters.Add(new AssetReferenceConverter(this));
        }

        // Null when the data is not a bundle of this format.
        internal static AssetBundle Read(byte[] data)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                    {
                        var copy = new MemoryStream();
                        using (Stream input = entry.Open())
                        {
                            input.CopyTo(copy);
                        }
                        string file = entry.Name;
                        string name = file.EndsWith(ObjectSuffix, StringComparison.OrdinalIgnoreCase)
                            ? file.Substring(0, file.Length - ObjectSuffix.Length)
                            : Path.GetFileNameWithoutExtension(file);
                        bundle._entries[name] = (file, copy.ToArray());
                    }
                }
                return bundle;
            }
            catch (InvalidDataException e)
            {
                Debug.LogError("Not a valid asset bundle: " + e.Message);
                return null;
            }
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        // The bundle's entries are dropped; the assets already loaded stay (the game unloads with false only).
        public void Unload(bool unloadAllLoadedObjects)
        {
            _entries.Clear();
        }

        private Object LoadAsset(string name, Type type)
        {
            name = Path.GetFileNameWithoutExtension(name ?? "");
            if (_loaded.TryGetValue(name, out Object loaded))
            {
                return loaded;
            }
            if (!_entries.TryGetValue(name, out var entry))
            {
                return null;
            }
            if (!entry.File.EndsWith(ObjectSuffix, StringComparison.OrdinalIgnoreCase))
            {
                return _loaded[name] = new TextAsset(entry.Data, name);
            }
            JObject json = JObject.Parse(System.Text.Encoding.UTF8.GetString(entry.Data));
            string typeName = (string)json["$type"];
            json.Remove("$type");
            Type assetType = typeName == null ? type : AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null) ?? type;
            ScriptableObject asset = ScriptableObject.CreateInstance(assetType);
            asset.name = name;
            _loaded[name] = asset;
            using (JsonReader reader = json.CreateReader())
            {
                _serializer.Populate(reader, asset);
            }
            return asset;
        }

        // {"$ref": NAME} in a field of an asset type: the bundle's asset NAME.
        private sealed class AssetReferenceConverter : JsonConverter
        {
            private readonly AssetBundle _bundle;

            public AssetReferenceConverter(AssetBundle bundle)
            {
                _bundle = bundle;
            }

            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                return _bundle.LoadAsset((string)JObject.Load(reader)["$ref"], objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException("Bundles are read only.");
            }
        }

        // Unity's serialized fields: public or [SerializeField], not [NonSerialized]; objects made without a constructor.
        private sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                }
                return contract;
            }
        }
    }
}
