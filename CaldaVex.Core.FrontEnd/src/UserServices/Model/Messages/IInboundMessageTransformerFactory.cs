namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

    /// <summary>
    /// Contract of <see cref="InboundMessageTransformerFactory"/>, as its callers use it.
    /// </summary>
    internal interface IInboundMessageTransformerFactory
    {
        /// <see cref="IInboundMessageTransformerFactory.CreateMessageTransformer"/>
        IMessageTransformer CreateMessageTransformer(string fileDownloadSessionId, string chatId);

        /// <see cref="IInboundMessageTransformerFactory.CreateMessageContentTransformer"/>
        IMessageContentTransformer CreateMessageContentTransformer(string fileDownloadSessionId, string chatId);
    }
}
