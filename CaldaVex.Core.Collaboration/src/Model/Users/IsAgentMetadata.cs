using System;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Model.Users
{
    /// <summary>
    /// Provides the metadata for an agent state change event.
    /// </summary>
    public sealed class IsAgentMetadata : IUserMetadata
    {
        #region Public Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IsAgentMetadata" /> class.
        /// </summary>
        /// <param name="isAgent">
        /// The user's new agent state.
        /// </param>
        public IsAgentMetadata(Boolean isAgent)
        {
            // The flag is stored as given; there is no unknown state for it.
            IsAgent = isAgent;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The user's new agent state.
        /// </summary>
        public Boolean IsAgent { get; }

        #endregion
        #region Implementation of ICollaborationMetadata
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
        public Boolean Equals(IUserMetadata other)
        {
            var metadata = other as IsAgentMetadata;

            // Two instances are equal only when both flags are the same.
            return (metadata != null) && (metadata.IsAgent == IsAgent);
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// true if the current instance is equal to the specified instance; otherwise, false.
        /// If <paramref name="obj"/> is an instance of <see cref="IsAgentMetadata" />,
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
            return Equals(obj as IsAgentMetadata);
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
            // Only two hash values are possible, one for each flag value.
            return IsAgent.GetHashCode();
        }
        #endregion
        #region Implementation of ITypeEquatable<IUserMetadata>
        /// <summary>
        /// true if the current instance's type is equal to <paramref name="other"/>'s type; otherwise, false.
        /// </summary>
        /// <param name="other">
        /// The instance to compare with this instance.
        /// </param>
        /// <returns>
        /// true if the parameter and the current instance's types are equal; otherwise, false.
        /// </returns>
        public Boolean TypeEquals(IUserMetadata other)
        {
            // Compares only the type, not the flag, so true and false still count as the same kind
            // of change.
            return other is IsAgentMetadata;
        }
        #endregion
        #region Overrides of Object
        /// <summary>
        /// A string that provides more detail about the current instance than does the compiler-generated ToString
        /// method.
        /// </summary>
        /// <returns>
        /// A string that represents the current instance.
        /// </returns>
        public override String ToString()
        {
            // Unlike the other types, the flag is written without quotes, for example
            // [IsAgentMetadata: IsAgent=True].
            return $"[IsAgentMetadata: IsAgent={IsAgent}]";
        }
        #endregion
    }
}
