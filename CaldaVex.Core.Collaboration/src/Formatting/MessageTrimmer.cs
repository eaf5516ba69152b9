using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides the ability to trim whitespace from a message.
    /// </summary>
    public sealed class MessageTrimmer : IMessageTrimmer
    {
        /// <summary>
        /// Trims whitespace from the specified <paramref name="messageParts"/>.
        /// </summary>
        /// <param name="messageParts">The sequence of <see cref="IMessagePart"/>s to trim.</param>
        /// <returns>The trimmed sequence of <see cref="IMessagePart"/>s.</returns>
        public IEnumerable<IMessagePart> Trim(IEnumerable<IMessagePart> messageParts)
        {
            AssertionHelper.NotNull(messageParts, "messageParts");

            // Only the last part is trimmed, and only when it is plain text; an empty sequence or
            // a last part of another type is returned unchanged.
            var plainTextPart = messageParts.LastOrDefault() as PlainTextMessagePart;
            if (plainTextPart == null)
                return messageParts;

            var trimmedText = plainTextPart.Text.TrimEnd();
            // An already empty text part also counts as changed, so it gets dropped.
            if (trimmedText.Equals(plainTextPart.Text, StringComparison.Ordinal) && trimmedText.Length > 0)
                return messageParts;

            var updatedMessageParts = messageParts.ToList();
            updatedMessageParts.RemoveAt(updatedMessageParts.Count - 1);
            // A last part of only whitespace is removed, not replaced: [link, "hi  "] becomes
            // [link, "hi"], and [hashtag, "  "] becomes [hashtag]. Leading whitespace is kept.
            if (!String.IsNullOrEmpty(trimmedText))
                updatedMessageParts.Add(new PlainTextMessagePart(trimmedText));
            return updatedMessageParts;
        }
    }
}
