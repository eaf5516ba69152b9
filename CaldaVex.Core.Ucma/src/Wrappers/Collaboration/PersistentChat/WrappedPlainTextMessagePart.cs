/*
 * Received plain text part identified only by its display text. It equals another part only when
 * that part is also plain text with ordinally equal text. An emoticon or story title part with the
 * same text is unequal.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedPlainTextMessagePart : WrappedMessagePart
    {
        #region Constructors

        public WrappedPlainTextMessagePart(string displayText) : base(displayText)
        {
            
        }

        #endregion

        #region Overrides

        public override bool Equals(IWrappedMessagePart other)
        {
            return other is WrappedPlainTextMessagePart && base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            WrappedPlainTextMessagePart otherPart = obj as WrappedPlainTextMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
