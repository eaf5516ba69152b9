/*
 * Formats a sequence of message parts into strings by giving the enumerable-part base class a
 * fixed set of seven converters and a StringMessageBuilderFactory. The base class does the walking
 * and assembling. Only the download-link converter receives the connector.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages.Snippets;


namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
    internal sealed class MessagePartToLegacyFcfContentFormatter : AbstractEnumerableMessagePartFormatter<IEnumerable<IMessagePart>,
        IMessagePart, string, string>
    {
        public MessagePartToLegacyFcfContentFormatter(IShimmableConnector connector)
            : base(CreateConverters(connector), new StringMessageBuilderFactory())
        {
            // The base constructor call evaluates CreateConverters before this body runs, so the
            // null check on the connector in that method comes first.
            AssertionHelper.NotNull(connector, "connector");
        }

        private static IEnumerable<IMessagePartConverter<IMessagePart, string>> CreateConverters(IShimmableConnector connector)
        {
            AssertionHelper.NotNull(connector, "connector");

            // A new instance of each converter is created per formatter, so no converter object is
            // shared between two formatters.
            return EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, string>>(
                new LegacyFcfPlainTextMessagePartConverter(),
                new LegacyFcfDownloadLinkMessagePartConverter(connector),
                new LegacyFcfGroupLinkMessagePartConverter(),
                new LegacyFcfHyperlinkMessagePartConverter(),
                new LegacyFcfUserLinkMessagePartConverter(),
                new LegacyFcfHashtagMessagePartConverter(),
                new EmojiMessagePartToDisplayTextConverter());
        }
    }
}
