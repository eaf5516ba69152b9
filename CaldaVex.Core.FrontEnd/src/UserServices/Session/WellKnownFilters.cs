using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;

using static CaldaVex.Core.FrontEnd.UserServices.Model.Filters.WellKnownFilterIdentifier;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    ///     The <see cref="WellKnownFilters"/> class provides access to well-known registered filter descriptors to
    ///     assist integration of well-recognized filters into an implementation.
    /// </summary>
    internal static class WellKnownFilters
    {
        /// <summary>
        ///     Gets the well-known LiveStream filter for representing all live streams.
        /// </summary>
        public static WellKnownFilterDescriptor LiveStream { get; }
            = new WellKnownFilterDescriptor("filter:LiveStream", "LiveStream", WellKnownFilterIdentifier.LiveStream);

        /// <summary>
        ///     Gets the well-known MyMentions filter for representing all mentions.
        /// </summary>
        public static WellKnownFilterDescriptor MyMentions { get; }
            = new WellKnownFilterDescriptor("filter:MyMentions", "MyMentions", WellKnownFilterIdentifier.MyMentions);
    }
}
