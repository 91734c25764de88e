/*
 * Limits binary deserialization to a fixed set of types. BindToType removes assembly qualifiers
 * from both the stored type name and each allowed type's full name, then compares them. It returns
 * the first allowed type that matches, or throws SerializationException.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace BRAROTIA.GameEvent
{
    internal sealed class AllowListSerializationBinder : SerializationBinder
    {
        private readonly Type[] _allowedTypes;

        public AllowListSerializationBinder(params Type[] allowedTypes)
        {
            _allowedTypes = allowedTypes;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            foreach (Type allowedType in _allowedTypes)
            {
                // An empty allow list skips the loop, so every call throws.
                if (WithoutAssemblies(allowedType.FullName) == WithoutAssemblies(typeName))
                {
                    return allowedType;
                }
            }

            throw new SerializationException("Unexpected type in stored data: " + typeName);
        }

        // .NET writes generic arguments as from mscorlib, while FullName names System.Private.CoreLib
        private static string WithoutAssemblies(string typeName)
        {
            // The pattern removes each run from a comma up to the next closing bracket. For
            // example, "List`1[[System.String, mscorlib, Version=...]]" becomes
            // "List`1[[System.String]]". A name without brackets is left unchanged.
            return Regex.Replace(typeName, @",[^\[\]]*\]", "]");
        }
    }
}
