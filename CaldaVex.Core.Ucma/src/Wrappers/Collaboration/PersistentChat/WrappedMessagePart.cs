/*
 * Base for received message parts, holding the display text. Its Equals compares only that text,
 * ordinally. Subclasses narrow equality by type and extra fields, then call back here. GetHashCode
 * hashes the same text, so equal parts hash alike.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public abstract class WrappedMessagePart : IWrappedMessagePart, IEquatable<IWrappedMessagePart>
    {
        #region Constructors

        protected WrappedMessagePart(string displayText)
        {
            this.DisplayText = displayText;
        }

        #endregion

        #region Properties

        public string DisplayText { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public virtual bool Equals(IWrappedMessagePart other)
        {
            return string.Equals(this.DisplayText, other.DisplayText, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return this.DisplayText.GetHashCode();
        }

        #endregion
    }
}
