using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Serializes data contracts as JSON. Objects are written with their type, among the known types,
    /// so that they can be read back as an interface or base type.
    /// </summary>
    public sealed class JsonSerializationStrategy : ISerializationStrategy
    {
        private readonly IList<Type> knownTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonSerializationStrategy"/> class.
        /// </summary>
        /// <param name="knownTypes">The types that serialized objects may be of.</param>
        public JsonSerializationStrategy(IEnumerable<Type> knownTypes)
        {
            AssertionHelper.NotNull(knownTypes, nameof(knownTypes));

            this.knownTypes = knownTypes.ToList();
        }

        /// <inheritdoc/>
        public byte[] Serialize(object data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            try
            {
                using (var stream = new MemoryStream())
                {
                    CreateSerializer(typeof(object)).WriteObject(stream, data);
                    return stream.ToArray();
                }
            }
            catch (Exception exception) when (!exception.IsCriticalException())
            {
                throw new SerializationException("Failed to serialize '" + data + "' as JSON. See the inner exception for details.", exception);
            }
        }

        /// <inheritdoc/>
        public T Deserialize<T>(byte[] data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            using (var stream = new MemoryStream(data, false))
            {
                return Deserialize<T>(stream);
            }
        }

        /// <inheritdoc/>
        public T Deserialize<T>(Stream data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            // An interface or abstract type is read through the type written with the object.
            Type rootType = typeof(T).IsInterface || typeof(T).IsAbstract ? typeof(object) : typeof(T);
            object result;
            try
            {
                result = CreateSerializer(rootType).ReadObject(data);
            }
            catch (Exception exception) when (!exception.IsCriticalException())
            {
                throw new SerializationException("Failed to deserialize JSON as '" + typeof(T) + "'. See the inner exception for details.", exception);
            }

            if (result != null && !(result is T))
            {
                throw new SerializationException("Deserialized JSON is of type '" + result.GetType() + "', not of the expected type '" + typeof(T) + "'.");
            }

            return (T)result;
        }

        public override string ToString()
        {
            return "[JSON Serialization Strategy: Known Types='" + string.Join(", ", knownTypes) + "']";
        }

        private DataContractJsonSerializer CreateSerializer(Type rootType)
        {
            return new DataContractJsonSerializer(rootType, knownTypes);
        }
    }
}
