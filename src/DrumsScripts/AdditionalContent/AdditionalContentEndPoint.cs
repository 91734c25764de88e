/*
 * Builds download URLs for a content server from a content group, a version and a content name,
 * signed with a token and the salt it was made from. The token is a nested SHA-256 hash, each hash
 * rendered as Base64, over the salt, the joined key parts, the content name and the version. Each
 * URL gets a fresh random salt, unless a caller passes its own generator to GenerateTokenHolder.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using DrumsScripts.Patch;
using UnityEngine;

namespace DrumsScripts.AdditionalContent
{
    public static class AdditionalContentEndPoint
    {
        public const string AdditionalSheetVersion = "1";

        private const string KeyPart1 = "<content-key-part-1>";
        private const string KeyPart2 = "<content-key-part-2>";
        
        /// <summary>
        /// GenerateUrl fills the format slots in the order group, version, name, token, salt.
        /// </summary>
        private const string EndPointContent = "https://content.example/content" +
                                               "?g={0}" + // value of ContentGroup
                                               "&v={1}" + // content version
                                               "&cn={2}" + // content name
                                               "&t={3}" + // token value (sha256 encoded)
                                               "&s={4}"; // salt: random string
        
        public enum ContentGroup
        {
            Config,
            AssetBundle,
            Sheets
        }
        
        public class TokenHolder
        {
            public readonly string Value;
            public readonly string Salt;

            public TokenHolder(string value, string salt)
            {
                Value = value;
                Salt = salt;
            }
        }

        /// <summary>
        /// Lets callers supply the salt, for example a fixed one, so that GenerateTokenHolder
        /// returns the same token for the same inputs.
        /// </summary>
        public interface SaltGenerator
        {
            string GenerateSalt();
        }
        
        private class RandomSaltGenerator : SaltGenerator
        {
            private readonly SHA256 _sha256;
            private readonly UTF8Encoding _utf8;

            public RandomSaltGenerator()
            {
                _sha256 = new SHA256Managed();
                _utf8 = new UTF8Encoding();
            }

            /// <summary>
            /// The salt is the Base64 SHA-256 of a random double in [0,1) followed by a new GUID
            /// string. Like every 32-byte hash here, it comes out as 44 Base64 characters.
            /// </summary>
            public string GenerateSalt()
            {
                Guid guid = Guid.NewGuid();
                
                double randomNumber = new System.Random().NextDouble();
                return B64EncodedSha256Hash(randomNumber + guid.ToString(), _sha256, _utf8);
            }
        }
        
        /// <summary>
        /// One generator, and therefore one SHA256 instance, serves every call of the public
        /// GenerateUrl.
        /// </summary>
        private static readonly SaltGenerator StaticRandomSaltGenerator = new  RandomSaltGenerator();

        public static string GenerateUrl(ContentGroup contentGroup, string contentVersion, string contentName)
        {
            return GenerateUrl(contentGroup, contentVersion, contentName, StaticRandomSaltGenerator);
        }

        private static string GenerateUrl(ContentGroup contentGroup, string contentVersion, string contentName, SaltGenerator saltGenerator)
        {
            string contentGroupString = ConvertContentGroupToString(contentGroup);
            TokenHolder tokenHolder =
                GenerateTokenHolder(KeyPart1 + KeyPart2, contentVersion, contentName, saltGenerator);

            // Only the token and the salt are URL-escaped, because Base64 text may contain '+',
            // '/' and '='.
            return string.Format(EndPointContent, contentGroupString, contentVersion, contentName, WWW.EscapeURL(tokenHolder.Value), WWW.EscapeURL(tokenHolder.Salt));
        }

        /// <summary>
        /// Let H be Base64 of SHA-256 over UTF-8 bytes. The token is then H(H(H(salt) + H(key) +
        /// H(contentName)) + H(contentVersion)), and the inner concatenation is 3 × 44 = 132
        /// characters. The returned holder keeps the salt so it can be sent along with the token.
        /// </summary>
        public static TokenHolder GenerateTokenHolder(string key, string contentVersion, string contentName, SaltGenerator saltGenerator)
        {
            UTF8Encoding ue = new UTF8Encoding();

            SHA256 sha256 = new SHA256Managed();

            string salt = saltGenerator.GenerateSalt();
            
            string token = B64EncodedSha256Hash(B64EncodedSha256Hash( B64EncodedSha256Hash(salt, sha256, ue)
                                                                      + B64EncodedSha256Hash(key, sha256, ue)
                                                                      + B64EncodedSha256Hash(contentName, sha256, ue),
                                                                        sha256,
                                                                        ue)
                                                                   + B64EncodedSha256Hash(contentVersion, sha256, ue),
                                                               sha256,
                                                               ue);
            
            return new TokenHolder(token, salt);
        }
        
        private static string B64EncodedSha256Hash(string message, SHA256 sha256, UTF8Encoding ue)
        {
            return Convert.ToBase64String(sha256.ComputeHash(ue.GetBytes(message)));
        }

        /// <summary>
        /// Maps each group to its path name; any value outside the three members, such as one cast
        /// from an int, throws.
        /// </summary>
        private static string ConvertContentGroupToString(ContentGroup contentGroup)
        {
            switch (contentGroup)
            {
                case ContentGroup.Config:
                    return "config";
                case ContentGroup.AssetBundle:
                    return "asset-bundle";
                case ContentGroup.Sheets:
                    return "sheets";
                default:
                    throw new ArgumentException("Unknown content group : " + contentGroup);
                    
            }
        }
    }
}
