using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Makes sure a message raises an alert. The same instance is returned after its flag is set,
    /// not a copy.
    /// </summary>
    internal interface IMessageContentAlertifier
    {
        /// <summary>
        /// Ensures that the <see cref="Alert"/> flag in the given <see cref="IMessageContent"/> is set.
        /// </summary>
        /// <param name="content">The content object to modify the flag for.</param>
        /// <returns>The same message passed in after its <see cref="IMessageContent.Alert"/> flag has been set.</returns>
        IMessageContent EnsureAlerted( IMessageContent content );
    }
}
