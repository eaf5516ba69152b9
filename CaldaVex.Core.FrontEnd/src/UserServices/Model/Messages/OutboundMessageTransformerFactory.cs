using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Provides a way of creating a <see cref="IMessageTransformer"/> for messages coming from the server.
    /// </summary>
    internal sealed class OutboundMessageTransformerFactory : IOutboundMessageTransformerFactory
    {
        /// <summary>
        /// A <see cref="IMessagePartConverter{TSourceMessagePart,TTargetMessagePart}"/> for converting <see cref="CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.UploadedFileMessagePart"/> to <see cref="CaldaVex.Core.Collaboration.Model.Messages.UploadedFileMessagePart"/> instances.
        /// </summary>
        private readonly IMessagePartConverter<IMessagePart, IMessagePart> uploadedFileMessagePartToCollaborationUploadedFileMessagePartConverter;
 
        /// <summary>
        /// Initialises a new instance of <see cref="OutboundMessageTransformerFactory"/> with the specified parameters.
        /// </summary>
        /// <param name="fileIdSerializer">A <see cref="IFileIdSerializer"/>.</param>
        public OutboundMessageTransformerFactory(IFileIdSerializer fileIdSerializer)
        {
            // validate
            AssertionHelper.NotNull(fileIdSerializer, "fileIdSerializer");

            // One converter instance is built once and shared by every transformer this factory
            // creates.
            this.uploadedFileMessagePartToCollaborationUploadedFileMessagePartConverter = new UploadedFileMessagePartToCollaborationUploadedFileMessagePartConverter(fileIdSerializer);
        }
       
        /// <summary>
        /// See <see cref="IOutboundMessageTransformerFactory.CreateMessageTransformer"/> for more information.
        /// </summary>
        public IMessageTransformer CreateMessageTransformer()
        {
            // The message transformer wraps a freshly created content transformer, so each call
            // yields independent transformer objects.
            return new ConditionalMessageTransformer(CreateMessageContentTransformer());
        }

        /// <summary>
        /// See <see cref="IOutboundMessageTransformerFactory.CreateMessageContentTransformer"/> for more information.
        /// </summary>
        public IMessageContentTransformer CreateMessageContentTransformer()
        {
            // Only uploaded-file parts are converted; the conditional transformer is given a
            // single converter.
            return new ConditionalMessageContentTransformer(EnumerableUtilities.CreateEnumerable(this.uploadedFileMessagePartToCollaborationUploadedFileMessagePartConverter));
        }
    }
}
