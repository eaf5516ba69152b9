using System.Net.Mime;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// A strategy pattern for obtaining message formatters given their type.
    /// </summary>
    /// <typeparam name="TMessageIn">The type of objects to be parsed to the resulting message format.</typeparam>
    /// <typeparam name="TMessageOut">The type of the resulting message format.</typeparam>
    internal interface IMessageFormatterStrategy<in TMessageIn, out TMessageOut>
    {
        /// <summary>
        /// Retrieval the appropriate implementation of <see cref="MessageFormatter{TMessageIn,TMessageOut}"/> given the <paramref name="contentType"/>.
        /// </summary>
        /// <param name="contentType">The type of the message being formatted.</param>
        /// <returns>The message formatter for the content type.</returns>
        IMessageFormatter<TMessageIn, TMessageOut> GetFormatter(ContentType contentType);
    }
}
