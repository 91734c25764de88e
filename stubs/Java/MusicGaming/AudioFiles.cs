// Stand-in for the file access of the device audio engine (com.brarotia.sdk.audioengine.musicgaming):
// resource paths are looked up in the data folder of the Resources stand-in; lengths come from the files.
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Java.MusicGaming
{
    public static class AudioFiles
    {
        // The packaged file of a resource path: the name as given or with any extension, else its stem with any extension.
        public static string FindResource(string resourcePath)
        {
            var stem = Path.ChangeExtension(resourcePath, null);
            return Resources.FindFile(resourcePath) ?? (stem != resourcePath ? Resources.FindFile(stem) : null);
        }

        // Seconds of sound in a WAV (its header) or an Ogg Opus file (last granule position); -1 for another format.
        public static float ReadDuration(string file)
        {
            var bytes = File.ReadAllBytes(file);
            var text = Encoding.Latin1.GetString(bytes);
            if (bytes.Length >= 12 && text.StartsWith("RIFF") && text.Substring(8, 4) == "WAVE")
            {
                var byteRate = 0L;
                for (var at = 12; at + 8 <= bytes.Length;)
                {
                    var size = (long) BitConverter.ToUInt32(bytes, at + 4);
                    if (text.Substring(at, 4) == "fmt " && at + 20 <= bytes.Length) byteRate = BitConverter.ToUInt32(bytes, at + 16);
                    if (text.Substring(at, 4) == "data") return byteRate > 0 ? Math.Min(size, bytes.Length - at - 8) / (float) byteRate : -1;
                    at += 8 + (int) Math.Min(size + (size & 1), bytes.Length);
                }

                return -1;
            }

            var head = text.IndexOf("OpusHead", StringComparison.Ordinal);
            var lastPage = text.LastIndexOf("OggS", StringComparison.Ordinal);
            if (text.StartsWith("OggS") && head >= 0 && lastPage + 14 <= bytes.Length)
                return Math.Max(0, BitConverter.ToInt64(bytes, lastPage + 6) - BitConverter.ToUInt16(bytes, head + 10)) / 48000f;
            return -1;
        }
    }
}
