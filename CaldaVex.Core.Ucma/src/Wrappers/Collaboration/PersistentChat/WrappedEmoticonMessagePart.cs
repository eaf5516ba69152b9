/*
 * Message part for an emoticon, identified only by its display text. It equals another part only
 * if that part is also an emoticon part with ordinally equal text. A plain text part with the same
 * text is therefore unequal.
 */
namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedEmoticonMessagePart : WrappedMessagePart
    {
        #region Constructors

        public WrappedEmoticonMessagePart(string displayText) : base(displayText)
        {
            
        }

        #endregion

        #region IEquatable Implementation

        public override bool Equals(IWrappedMessagePart other)
        {
            return other is WrappedEmoticonMessagePart && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            WrappedEmoticonMessagePart otherPart = obj as WrappedEmoticonMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
