namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

    /// <summary>
    /// Contract of <see cref="OutboundMessageTransformerFactory"/>, as its callers use it.
    /// </summary>
    internal interface IOutboundMessageTransformerFactory
    {
        /// <summary>
        /// See <see cref="IOutboundMessageTransformerFactory.CreateMessageTransformer"/> for more information.
        /// </summary>
        IMessageTransformer CreateMessageTransformer();

        /// <summary>
        /// See <see cref="IOutboundMessageTransformerFactory.CreateMessageContentTransformer"/> for more information.
        /// </summary>
        IMessageContentTransformer CreateMessageContentTransformer();
    }
}
