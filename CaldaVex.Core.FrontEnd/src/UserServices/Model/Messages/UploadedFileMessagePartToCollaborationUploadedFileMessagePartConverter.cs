/*
 * Turns an uploaded-file part from the front-end protocol model into the collaboration model's
 * uploaded-file part, and is the one converter the outbound transformer factory in this namespace
 * wraps. CanConvert accepts only protocol UploadedFileMessagePart instances. Convert re-runs that
 * check, rebuilds the file id from its serialized text with the injected IFileIdSerializer, and
 * adds exactly one collaboration part to the accumulator.
 */
using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using UploadedFileMessagePart = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.UploadedFileMessagePart;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Provides a way of converting <see cref="UploadedFileMessagePart"/> into <see cref="CaldaVex.Core.Collaboration.Model.Messages.UploadedFileMessagePart"/> instances.
    /// </summary>
    internal class UploadedFileMessagePartToCollaborationUploadedFileMessagePartConverter : IMessagePartConverter<IMessagePart, CaldaVex.Core.Collaboration.Model.Messages.UploadedFileMessagePart>
    {
        /// <summary>
        /// A <see cref="IFileIdSerializer"/>.
        /// </summary>
        private readonly IFileIdSerializer fileIdSerializer;

        /// <summary>
        /// Internal constructor.
        /// </summary>
        /// <param name="fileIdSerializer">A <see cref="IFileIdSerializer"/>.</param>
        internal UploadedFileMessagePartToCollaborationUploadedFileMessagePartConverter(IFileIdSerializer fileIdSerializer)
        {
            // validate
            AssertionHelper.NotNull(fileIdSerializer, "fileIdSerializer");

            // Kept for Convert, where each incoming part's serialized FileId string is turned back
            // into an IFileId.
            this.fileIdSerializer = fileIdSerializer;
        }

        /// <summary>
        /// See <see cref="IMessagePartConverter{TSourceMessagePart,TTargetMessagePart}.CanConvert"/> for more information.
        /// </summary>
        public bool CanConvert(IMessagePart messagePart)
        {
            // validate
            AssertionHelper.NotNull(messagePart, "messagePart");

            // check
            return messagePart is UploadedFileMessagePart;
        }

        /// <summary>
        /// See <see cref="IMessagePartConverter{TSourceMessagePart,TTargetMessagePart}.Convert"/> for more information.
        /// </summary>
        public void Convert(IMessagePart messagePart, IMessagePartAccumulator<CaldaVex.Core.Collaboration.Model.Messages.UploadedFileMessagePart> messagePartAccumulator)
        {
            // check
            if (!CanConvert(messagePart))
            {
                // CanConvert asserts on a null part before this point, so this is reached only for
                // non-null parts of any other type.
                throw new ArgumentException("Cannot convert message part at it is not supported by this converter.");
            }

            // convert
            UploadedFileMessagePart uploadedFileMessagePart = messagePart as UploadedFileMessagePart;
            // The cast cannot yield null here because CanConvert has already confirmed the type.
            IFileId fileId = fileIdSerializer.Deserialize(uploadedFileMessagePart?.FileId);

            // The file name and size are copied unchanged; only the id changes form, from string
            // to IFileId.
            messagePartAccumulator.Add(new CaldaVex.Core.Collaboration.Model.Messages.UploadedFileMessagePart(fileId, uploadedFileMessagePart?.FileName, uploadedFileMessagePart.FileSize));
        }
    }
}
