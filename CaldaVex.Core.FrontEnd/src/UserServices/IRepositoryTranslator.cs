namespace CaldaVex.Core.FrontEnd.UserServices
{
    /// <summary>
    /// Transforms provided types to a string and vice versa
    /// </summary>
    public interface IRepositoryTranslator
    {
        /// <summary>
        /// Decodes a value or sequence of values from the provided string into the specified type.
        /// </summary>
        /// <typeparam name="T">The type to return</typeparam>
        T Decode<T>(string encodedData);

        /// <summary>
        /// Encodes an instance of a value or sequence of values into a string
        /// </summary>
        /// <typeparam name="T">The type of value/sequence to encode</typeparam>
        string Encode<T>(T data);
    }
}
