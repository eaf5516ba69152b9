using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    /// <summary>
    /// Provides the metadata for an incoming chat event that includes a chat display name.
    /// </summary>
    public sealed class ChatDisplayNameMetadata : IIncomingChatMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatDisplayNameMetadata" /> class.
        /// </summary>
        /// <param name="displayName">
        /// The new chat's display name.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="displayName" /> is null.
        /// </exception>
        public ChatDisplayNameMetadata(String displayName)
        {
            // A null name is rejected, but an empty name is accepted.
            AssertionHelper.NotNull(displayName, "displayName");

            DisplayName = displayName;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The new chat's display name.
        /// </summary>
        public String DisplayName { get; }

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
            // A cast rather than a type check, so any other IIncomingChatMetadata type, or null,
            // makes the result false.
            var metadata = other as ChatDisplayNameMetadata;

            // Ordinal comparison: names that differ only in case or culture-specific form are
            // unequal.
            return (metadata != null) && String.Equals(metadata.DisplayName, DisplayName, StringComparison.Ordinal);
        }
        #endregion

        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="ChatDisplayNameMetadata" />,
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
            return Equals(obj as ChatDisplayNameMetadata);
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
            // DisplayName is never null after construction, so no null guard is needed here; equal
            // names give equal hash codes, matching Equals.
            return DisplayName.GetHashCode();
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
            return "[Display Name Metadata: DisplayName='" + DisplayName + "']";
        }
        #endregion
    }
}
