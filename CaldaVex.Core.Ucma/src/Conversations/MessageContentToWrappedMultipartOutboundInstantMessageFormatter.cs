using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Provides functionality to format instances of <see cref="IMessageContent"/> into
    /// corresponding <see cref="IWrappedOutboundInstantMessage"/> message instances.
    /// </summary>
    public sealed class MessageContentToWrappedMultipartOutboundInstantMessageFormatter : IMessageFormatter<IMessageContent, IWrappedOutboundInstantMessage>
    {
        /// <summary>
        /// The plain text message formatter.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, string> textMessageFormatter;

        /// <summary>
        /// The RTF message formatter.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, string> rtfMessageFormatter;

        /// <summary>
        /// The HTML message formatter.
        /// </summary>
        private readonly IMessageFormatter<IMessageContent, string> htmlMessageFormatter;

        /// <summary>
        /// Initialises a new instance of the <see cref="MessageContentToWrappedMultipartOutboundInstantMessageFormatter"/> class
        /// with the provided <see cref="IMessageFormatter{IMessageContent,String}"/> instances
        /// to handle formatting text, RTF and HTML.
        /// </summary>
        /// <param name="textMessageFormatter">
        /// The plain text message formatter.
        /// </param>
        /// <param name="rtfMessageFormatter">
        /// The RTF message formatter.
        /// </param>
        /// <param name="htmlMessageFormatter">
        /// The HTML message formatter.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="textMessageFormatter"/> is <c>null</c>.</para>
        /// <para>- OR -</para>
        /// <para><paramref name="rtfMessageFormatter"/> is <c>null</c>.</para>
        /// <para>- OR -</para>
        /// <para><paramref name="htmlMessageFormatter"/> is <c>null</c>.</para>
        /// </exception>
        public MessageContentToWrappedMultipartOutboundInstantMessageFormatter(
            IMessageFormatter<IMessageContent, string> textMessageFormatter,
            IMessageFormatter<IMessageContent, string> rtfMessageFormatter,
            IMessageFormatter<IMessageContent, string> htmlMessageFormatter)
        {
            AssertionHelper.NotNull(textMessageFormatter, nameof(textMessageFormatter));
            AssertionHelper.NotNull(rtfMessageFormatter, nameof(rtfMessageFormatter));
            AssertionHelper.NotNull(htmlMessageFormatter, nameof(htmlMessageFormatter));

            this.textMessageFormatter = textMessageFormatter;
            this.rtfMessageFormatter = rtfMessageFormatter;
            this.htmlMessageFormatter = htmlMessageFormatter;
        }

        /// <summary>
        /// Formats the provided <see cref="IMessageContent"/> instance into
        /// an <see cref="IWrappedOutboundInstantMessage"/> message instance.
        /// </summary>
        /// <param name="message">
        /// The <see cref="IMessageContent"/> instance to format.
        /// </param>
        /// <returns>
        /// An instance of type <see cref="IWrappedOutboundInstantMessage"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message"/> is <c>null</c>.
        /// </exception>
        public IWrappedOutboundInstantMessage Format(IMessageContent message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            // All three formatters run on the same content, and a failure in any of them stops the
            // message being built.
            string textMessage = textMessageFormatter.Format(message);
            string rtfMessage = rtfMessageFormatter.Format(message);
            string htmlMessage = htmlMessageFormatter.Format(message);

            // Each alternative body is encoded as UTF-8, which its content type must declare. A
            // null result from a formatter makes GetBytes throw ArgumentNullException.
            return new WrappedMultipartOutboundInstantMessage(
                System.Text.Encoding.UTF8.GetBytes(textMessage),
                System.Text.Encoding.UTF8.GetBytes(rtfMessage),
                System.Text.Encoding.UTF8.GetBytes(htmlMessage));
        }
    }
}
