namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence
{
    /// <summary>
    /// Composite class that describes string resources that support localization for multiple
    /// cultures in Microsoft Skype for Business Online and management client through the Unified
    /// Communications Managed API (UCMA) 5.0 Core SDK.
    /// </summary>
    public sealed class WrappedLocalizedString
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WrappedLocalizedString"/> class.
        /// </summary>
        /// <param name="lcid">The locale identifier (LCID) of the localized string.</param>
        /// <param name="value">The value of the localized string.</param>
        public WrappedLocalizedString(long lcid, string value)
        {
            // The LCID is not validated, and it is stored as a long even though locale identifiers
            // are smaller.
            this.Lcid = lcid;
            // The value may be null, because nothing here checks it.
            this.Value = value;
        }

        /// <summary>
        /// Gets the locale identifier (LCID) of the localized string.
        /// </summary>
        /// <value>
        /// A <see cref="long"/> value that specifies the locale identifier (LCID) of the localized string.
        /// </value>
        public long Lcid { get; }

        /// <summary>
        /// Gets the value of the localized string.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> value that specifies the value of the localized string.
        /// </value>
        public string Value { get; }
    }
}
