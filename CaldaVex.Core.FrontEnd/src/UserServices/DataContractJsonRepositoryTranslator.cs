namespace CaldaVex.Core.FrontEnd.UserServices
{
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Text;

    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    ///     Translates the data contracts of stored preferences to and from their repository form, a JSON string.
    /// </summary>
    public sealed class DataContractJsonRepositoryTranslator : IRepositoryTranslator
    {
        /// <exception cref="System.Runtime.Serialization.SerializationException">The data is not JSON of the given contract.</exception>
        public T Decode<T>(string encodedData)
        {
            AssertionHelper.NotNull(encodedData, nameof(encodedData));

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(encodedData)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }

        public string Encode<T>(T data)
        {
            AssertionHelper.NotNull(data, nameof(data));

            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(stream, data);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public override string ToString()
        {
            return "[Data Contract JSON Repository Translator]";
        }
    }
}
