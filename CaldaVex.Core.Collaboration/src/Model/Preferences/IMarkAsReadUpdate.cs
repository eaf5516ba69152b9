/*
 * Carries an id together with the id of the last message read.
 */
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public interface IMarkAsReadUpdate
    {
        string Id { get; }

        IMessageId LastReadId { get; }
    }
}
