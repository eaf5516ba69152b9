/*
 * Received part holding a story title as display text. Equality requires another story title part
 * with ordinally equal text. Equals(object) casts with as, so null or any other type gives false.
 * Hashing uses the base text hash.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedStoryTitleMessagePart : WrappedMessagePart
    {
        #region Constructors

        public WrappedStoryTitleMessagePart(string displayText) : base(displayText)
        {
            
        }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public override bool Equals(IWrappedMessagePart other)
        {
            return other is WrappedStoryTitleMessagePart && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            WrappedStoryTitleMessagePart otherPart = obj as WrappedStoryTitleMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
