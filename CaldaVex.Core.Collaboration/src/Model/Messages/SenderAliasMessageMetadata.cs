/*
 * Attaches the alias a message was sent under to that message as one metadata item.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class SenderAliasMessageMetadata : IMessageMetadata, IEquatable<IMessageMetadata>
    {
        public SenderAliasMessageMetadata(string senderAlias)
        {
            AssertionHelper.NotNull(senderAlias, "senderAlias");
            
            SenderAlias = senderAlias;
        }

        public string SenderAlias { get; }

        /// <summary>
        /// Aliases compare with OrdinalIgnoreCase, so "Ops" equals "OPS"; a metadata item of
        /// another type never matches.
        /// </summary>
        public bool Equals(IMessageMetadata other) =>
            other is SenderAliasMessageMetadata metadata &&
            SenderAlias.Equals(metadata.SenderAlias, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is IMessageMetadata metadata && Equals(metadata);

        /// <summary>
        /// Hashing uses the same case-insensitive comparer, so aliases that compare equal get equal
        /// hash codes.
        /// </summary>
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(SenderAlias);

        public override string ToString() => $"[{nameof(SenderAliasMessageMetadata)}: {nameof(SenderAlias)}='{SenderAlias}']";
    }
}
