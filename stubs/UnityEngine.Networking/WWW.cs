// Stand-in for Unity's WWW (on the UnityWebRequest stand-in), Hash128 and CachedAssetBundle: a bundle fetched by
// LoadFromCacheOrDownload is kept under Application.temporaryCachePath/bundles/NAME/HASH and read from there next time.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW
    {
        private readonly UnityWebRequest _request;
        private readonly string _cacheFile;
        private byte[] _bytes;
        private AssetBundle _assetBundle;

        private WWW(string url, string cacheFile)
        {
            this.url = url;
            _cacheFile = cacheFile;
            if (File.Exists(cacheFile))
            {
                _bytes = File.ReadAllBytes(cacheFile);
                return;
            }
            _request = UnityWebRequest.Get(url);
            _request.SendWebRequest();
        }

        public string url { get; }
        public bool isDone => _request == null || _request.isDone;
        public string error => _request != null && _request.isDone ? _request.error : null;

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle != null || !isDone || error != null)
                {
                    return _assetBundle;
                }
                if (_bytes == null)
                {
                    _bytes = _request.downloadHandler.data;
                    _assetBundle = AssetBundle.Read(_bytes);
                    if (_assetBundle != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(_cacheFile));
                        File.WriteAllBytes(_cacheFile, _bytes);
                    }
                    return _assetBundle;
                }
                return _assetBundle = AssetBundle.Read(_bytes);
            }
        }

        public void Dispose()
        {
            _request?.Dispose();
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static WWW LoadFromCacheOrDownload(string url, CachedAssetBundle cachedBundle)
        {
            string folder = Path.Combine(Application.temporaryCachePath, "bundles", cachedBundle.name);
            return new WWW(url, Path.Combine(folder, cachedBundle.hash.ToString()));
        }
    }

    /// <summary>
    /// Unity's Hash128 holds four 32-bit words and offers isValid and comparison operators; this
    /// stub keeps only Parse and ToString over a byte array.
    /// </summary>
    public struct Hash128
    {
        private readonly byte[] _bytes;

        private Hash128(byte[] bytes)
        {
            _bytes = bytes;
        }

        // 32 hex digits are read as written; any other string is hashed, so distinct strings stay distinct versions.
        public static Hash128 Parse(string hashString)
        {
            hashString = hashString ?? "";
            try
            {
                if (hashString.Length == 32)
                {
                    return new Hash128(Convert.FromHexString(hashString));
                }
            }
            catch (FormatException)
            {
            }
            return new Hash128(MD5.HashData(Encoding.UTF8.GetBytes(hashString)));
        }

        public override string ToString()
        {
            return Convert.ToHexString(_bytes ?? new byte[16]).ToLowerInvariant();
        }
    }

    public struct CachedAssetBundle
    {
        public CachedAssetBundle(string name, Hash128 hash)
        {
            this.name = name;
            this.hash = hash;
        }

        public string name { get; set; }
        public Hash128 hash { get; set; }
    }
}
