// Stand-in for the game's additional-content service: the config JSON, the bundle (in the web stand-in's
// plain bundle format, see stubs/UnityEngine.Networking/AssetBundle.cs) and one flat zip of music per sheet,
// all built from the files in the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace DrumsServer
{
    public class ContentStore
    {
        private const int SampleRate = 8000;
        private static readonly string[] Difficulties = { "easy", "medium", "hard" };

        private readonly string _folder;
        private readonly Dictionary<string, JsonObject> _sheets = new Dictionary<string, JsonObject>();
        private byte[] _bundle;

        // Data folder: content.json (configVersion, sheetOrder, newSheets) and sheets/*.json, one sheet each:
        // the sheet config fields (id, title, acc_f, prev_f, availability, drum_pack_id, style) and its notes
        // per difficulty as [midi, seconds] pairs.
        public ContentStore(string folder)
        {
            _folder = folder;
            string sheetFolder = Path.Combine(folder, "sheets");
            if (Directory.Exists(sheetFolder))
            {
                foreach (string file in Directory.GetFiles(sheetFolder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                {
                    var sheet = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                    _sheets[(string)sheet["id"]] = sheet;
                }
            }
        }

        public List<string> SheetIds => _sheets.Keys.ToList();

        public byte[] GetConfig()
        {
            string file = Path.Combine(_folder, "content.json");
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public byte[] GetBundle()
        {
            lock (_sheets)
            {
                return _bundle ?? (_bundle = BuildBundle());
            }
        }

        // A flat zip holding the sheet's accompaniment and preview music, named as the game looks for them.
        public byte[] GetSheetZip(string sheetId)
        {
            if (!_sheets.TryGetValue(sheetId, out JsonObject sheet))
            {
                return null;
            }
            // In place of the sheet's music, both names hold the same silent WAV data under .mp3
            // names. The sound lasts as long as the latest note time over the three difficulties
            // plus 2 s, or 2 s for a sheet with no notes. For example, a last note at 95.5 s gives
            // 97.5 s, which is 780000 one-byte samples at 8 kHz.
            byte[] wav = SilentWav(Difficulties.Max(d => Notes(sheet, d).Select(n => n.Time).DefaultIfEmpty(0).Max()) + 2f);
            return Zip(new Dictionary<string, byte[]>
            {
                [(string)sheet["acc_f"] + ".mp3"] = wav,
                [(string)sheet["prev_f"] + ".mp3"] = wav
            });
        }

        private byte[] BuildBundle()
        {
            var entries = new Dictionary<string, byte[]>();
            var musicRefs = new JsonArray();
            var configs = new JsonArray();
            foreach (JsonObject sheet in _sheets.Values)
            {
                string id = (string)sheet["id"];
                var music = new JsonObject { ["$type"] = "DrumsScripts.Sheet.RawSheetMusicData", ["SheetMusicId"] = id };
                foreach (string difficulty in Difficulties)
                {
                    string name = id + "-" + difficulty;
                    entries[name + ".bytes"] = Encoding.ASCII.GetBytes(NoteText(Notes(sheet, difficulty)));
                    music[char.ToUpperInvariant(difficulty[0]) + difficulty.Substring(1) + "SheetMusicFile"] = Ref(name);
                }
                entries[id + ".asset.json"] = Encoding.UTF8.GetBytes(music.ToJsonString());
                musicRefs.Add(Ref(id));
                var config = new JsonObject();
                foreach (string key in new[] { "title", "id", "acc_f", "prev_f", "availability", "drum_pack_id", "style" })
                {
                    config[key] = (string)sheet[key];
                }
                configs.Add(config);
            }
            var patch = new JsonObject
            {
                ["$type"] = "DrumsScripts.Patch.PatchData",
                ["Version"] = 1,
                ["RawSheetMusicDatas"] = musicRefs,
                ["RawSheetConfigs"] = configs
            };
            entries["patch-data-additional.asset.json"] = Encoding.UTF8.GetBytes(patch.ToJsonString());
            var list = new JsonObject
            {
                ["$type"] = "DrumsScripts.Patch.PatchDataList",
                ["Patches"] = new JsonArray(Ref("patch-data-additional"))
            };
            entries["patch-data-list.asset.json"] = Encoding.UTF8.GetBytes(list.ToJsonString());
            return Zip(entries);
        }

        private static JsonObject Ref(string name)
        {
            return new JsonObject { ["$ref"] = name };
        }

        private static List<(int Midi, float Time)> Notes(JsonObject sheet, string difficulty)
        {
            return (sheet[difficulty]?.AsArray() ?? new JsonArray())
                .Select(n => ((int)n[0], (float)n[1])).OrderBy(n => n.Item2).ToList();
        }

        // The game's sheet file: note count on 5 digits, then one "MMM TTT.TTTT" line per note.
        private static string NoteText(List<(int Midi, float Time)> notes)
        {
            var text = new StringBuilder(notes.Count.ToString("D5", CultureInfo.InvariantCulture)).Append('\n');
            foreach ((int midi, float time) in notes)
            {
                text.Append(midi.ToString("D3", CultureInfo.InvariantCulture)).Append(' ')
                    .Append(time.ToString("000.0000", CultureInfo.InvariantCulture)).Append('\n');
            }
            return text.ToString();
        }

        // 8 kHz, 8-bit mono PCM of silence.
        public static byte[] SilentWav(float seconds)
        {
            int samples = (int)(seconds * SampleRate);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + samples);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(SampleRate);
            writer.Write(SampleRate);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(samples);
            writer.Write(Enumerable.Repeat((byte)128, samples).ToArray());
            writer.Flush();
            return stream.ToArray();
        }

        private static byte[] Zip(Dictionary<string, byte[]> entries)
        {
            var stream = new MemoryStream();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (KeyValuePair<string, byte[]> entry in entries)
                {
                    using (Stream output = archive.CreateEntry(entry.Key).Open())
                    {
                        output.Write(entry.Value, 0, entry.Value.Length);
                    }
                }
            }
            return stream.ToArray();
        }
    }
}
