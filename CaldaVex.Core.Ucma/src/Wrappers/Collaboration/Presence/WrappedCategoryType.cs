namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Specifies types of presence information for presence publication and subscription requests.
    /// </summary>
    public enum WrappedCategoryType
    {
        /// <summary>
        /// Specifies a presence category that contains a graphic representation of a user.
        /// </summary>
        ContactCard,

        /// <summary>
        /// Specifies a presence category with non-standard presence content, defined and managed by a third party.
        /// </summary>
        CustomPresenceCategory,

        /// <summary>
        /// Specifies a presence category that contains human-readable text describing a user's presence.
        /// </summary>
        Note,

        /// <summary>
        /// Specifies a presence category with publication timestamps and presence state elements.
        /// </summary>
        PresenceState,

        /// <summary>
        /// Specifies a presence category that contains machine-readable capabilities, such as endpoint accessibility.
        /// </summary>
        Services
    };
}
