using System.IO;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Serializes objects to bytes and back in one format.
    /// </summary>
    public interface ISerializationStrategy
    {
        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <param name="data">The object.</param>
        /// <returns>The serialized bytes.</returns>
        /// <exception cref="SerializationException">Thrown when the object cannot be serialized.</exception>
        byte[] Serialize(object data);

        /// <summary>
        /// Deserializes an object.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="data">The serialized bytes.</param>
        /// <returns>The object.</returns>
        /// <exception cref="SerializationException">Thrown when the bytes cannot be deserialized.</exception>
        T Deserialize<T>(byte[] data);

        /// <summary>
        /// Deserializes an object from a stream, read to its end.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="data">The stream of serialized bytes.</param>
        /// <returns>The object.</returns>
        /// <exception cref="SerializationException">Thrown when the stream cannot be deserialized.</exception>
        T Deserialize<T>(Stream data);
    }
}
