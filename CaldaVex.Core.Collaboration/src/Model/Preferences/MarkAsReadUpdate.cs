/*
 * Pairs an identifier with the identifier of the last read message for a mark-as-read change; both
 * values are checked for null.
 */
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Preferences
{
    public sealed class MarkAsReadUpdate : IMarkAsReadUpdate
    {
        public MarkAsReadUpdate(string id, IMessageId lastReadId)
        {
            AssertionHelper.NotNull(id, "id");
            AssertionHelper.NotNull(lastReadId, "lastReadId");

            Id = id;
            LastReadId = lastReadId;
        }

        public string Id { get; }

        public IMessageId LastReadId { get; }
    }
}
