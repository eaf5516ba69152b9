/*
 * Converts message ids to strings and back. IsSerializable reports whether an id can be converted,
 * and deserializing needs an ordering id provider.
 */
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Runtime
{
    internal interface IMessageIdSerializer
    {
        bool IsSerializable(IMessageId messageId);

        string Serialize(IMessageId messageId);
        IMessageId Deserialize(string serializedMessageId, IOrderingIdProvider messageOrderingIdProvider);
    }
}
