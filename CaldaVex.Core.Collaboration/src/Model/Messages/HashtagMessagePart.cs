/*
 * Represents a hashtag inside a message as one message part, compared by its exact text.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class HashtagMessagePart : IMessagePart, IEquatable<IMessagePart>
    {
        public HashtagMessagePart(string hashtag)
        {
            AssertionHelper.NotNull(hashtag, "hashtag");

            Hashtag = hashtag;
        }

        public string Hashtag { get; }

        /// <summary>
        /// Comparison is ordinal and case-sensitive, so a hashtag "Release" differs from "release";
        /// a part of any other type is never equal.
        /// </summary>
        public bool Equals(IMessagePart other) => other is HashtagMessagePart hashtagMessagePart && string.Equals(hashtagMessagePart.Hashtag, Hashtag, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as IMessagePart);

        public override int GetHashCode() => Hashtag.GetHashCode();

        public override string ToString() => $"[Hashtag: hashtag='{Hashtag}']";
    }
}
