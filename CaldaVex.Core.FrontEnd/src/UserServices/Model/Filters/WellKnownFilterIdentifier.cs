namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    /// <summary>
    /// Identifiers of the built-in filters.
    /// </summary>
    internal enum WellKnownFilterIdentifier
    {
        /// <summary>
        /// All stories and story replies accessible to you.
        LiveStream,

        /// <summary>
        /// All messages which contain a mention of you.
        MyMentions
    }
}
