using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an implementation of <see cref="IMessageBuilderFactory{T,TResult}"/> which
    /// can create <see cref="IMessageBuilder{T,TResult}"/> instances of type
    /// <see cref="IMessagePart"/>.
    /// </summary>
    public sealed class MessagePartBuilderFactory : IMessageBuilderFactory<IMessagePart, IEnumerable<IMessagePart>>
    {
        /// <summary>
        /// Gets an instance of <see cref="IMessageBuilder{T,TResult}"/> which is used to build
        /// the resultant object.
        /// </summary>
        /// <returns>An instance of <see cref="IMessageBuilder{T,TResult}"/>.</returns>
        public IMessageBuilder<IMessagePart, IEnumerable<IMessagePart>> GetBuilder()
        {
            // A new builder on every call, so separate formatting runs never share or see each
            // other's parts.
            return new MessagePartBuilder();
        }
    }
}
