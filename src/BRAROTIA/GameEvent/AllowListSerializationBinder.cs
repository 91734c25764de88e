using System;
using System.Runtime.Serialization;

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
                if (allowedType.FullName == typeName)
                {
                    return allowedType;
                }
            }

            throw new SerializationException("Unexpected type in stored data: " + typeName);
        }
    }
}
