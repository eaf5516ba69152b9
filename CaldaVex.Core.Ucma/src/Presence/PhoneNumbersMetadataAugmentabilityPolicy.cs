namespace CaldaVex.Core.Ucma.Presence
{
    using CaldaVex.Core.Collaboration.Model.Users;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Only phone number metadata may be augmented. Every other metadata type is left as it was
    /// received.
    /// </summary>
    internal sealed class PhoneNumbersMetadataAugmentabilityPolicy : IUserMetadataAugmentabilityPolicy
    {
        public bool IsUserMetadataAugmentable(IUserMetadata userMetadata)
        {
            AssertionHelper.NotNull(userMetadata, "userMetadata");
            // This is a runtime type test, so subclasses of the phone numbers metadata type also
            // qualify.
            return userMetadata is PhoneNumbersMetadata;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "[Phone Numbers Metadata Augmentability Policy]";
        }
    }
}
