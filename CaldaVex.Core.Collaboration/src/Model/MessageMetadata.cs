using System;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    /// <summary>
    /// Provides the metadata for an incoming chat event that includes an IM message.
    /// </summary>
    public sealed class MessageMetadata : IIncomingChatMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageMetadata" /> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="message" /> is null.
        /// </exception>
        public MessageMetadata(IMessageContent message)
        {
            // A null message is rejected, which lets Equals, GetHashCode and ToString use Message
            // without null checks.
            AssertionHelper.NotNull(message, "message");

            Message = message;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The message.
        /// </summary>
        public IMessageContent Message { get; }

        #endregion
        #region ICollaborationMetadata Implementation
        /// <summary>
        /// true if the metadata has the same state as the current instance and is of the
        /// same type as the current instance; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are is equal; otherwise, false.
        /// </returns>
        public Boolean Equals(IIncomingChatMetadata other)
        {
            var metadata = other as MessageMetadata;

            // Equality is delegated to the message's own Equals, so two instances are equal only
            // as far as the message type defines it.
            return (metadata != null) && Message.Equals(metadata.Message);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="MessageMetadata" />,
        /// its state is compared to the current instance's state.
        /// </summary>
        /// <param name="obj">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance are is equal; otherwise, false.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // A null or differently typed obj becomes null after the cast, and the typed Equals
            // then returns false.
            return Equals(obj as MessageMetadata);
        }

        /// <summary>
        /// Serves as a hash code function for a particular type.
        /// Returns the hash code of the current instance's state.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override Int32 GetHashCode()
        {
            // Must stay consistent with Message.Equals, because Equals above relies on it.
            return Message.GetHashCode();
        }

        /// <summary>
        /// A string that provides more detail about the current instance than does the compiler-generated ToString
        /// method.
        /// </summary>
        /// <returns>
        /// A string that represents the current instance.
        /// </returns>
        public override String ToString()
        {
            // The message is formatted through its own ToString.
            return String.Format("[Message Metadata: Message='{0}']", Message);
        }
        #endregion
    }
}
