/*
 * Maps one IMessage to the MessageSequenceProperties computed for it.
 */
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IMessageSequencePropertiesProvider
    {
        MessageSequenceProperties GetSequenceProperties(IMessage message);
    }
}
