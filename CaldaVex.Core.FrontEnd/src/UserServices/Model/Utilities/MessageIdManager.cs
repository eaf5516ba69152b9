/*
 * Issues message IDs from a per-instance counter that starts at zero, so the first call returns 1,
 * the next returns 2, and so on.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    internal sealed class MessageIdManager : IMessageIdManager
    {
        private long currentMessageId;

        public long GenerateMessageId()
        {
            currentMessageId++;

            return currentMessageId;
        }
    }
}
