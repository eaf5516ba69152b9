namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// The distinguished property sets of extended properties. PublicStrings comes first: a tag-only field path leaves the set at its default, which is still converted.
    /// </summary>
    internal enum WrappedDistinguishedPropertySet
    {
        /// <summary>
        /// PublicStrings.
        /// </summary>
        PublicStrings,

        /// <summary>
        /// Meeting.
        /// </summary>
        Meeting,

        /// <summary>
        /// Appointment.
        /// </summary>
        Appointment,

        /// <summary>
        /// Common.
        /// </summary>
        Common,

        /// <summary>
        /// Address.
        /// </summary>
        Address,

        /// <summary>
        /// InternetHeaders.
        /// </summary>
        InternetHeaders,

        /// <summary>
        /// CalendarAssistant.
        /// </summary>
        CalendarAssistant,

        /// <summary>
        /// UnifiedMessaging.
        /// </summary>
        UnifiedMessaging,

        /// <summary>
        /// Task.
        /// </summary>
        Task,

        /// <summary>
        /// Sharing.
        /// </summary>
        Sharing
    }
}
