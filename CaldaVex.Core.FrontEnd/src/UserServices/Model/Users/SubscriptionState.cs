namespace CaldaVex.Core.FrontEnd.UserServices.Model.Users
{
    /// <summary>
    /// How far the information about a user has been obtained.
    /// </summary>
    internal enum SubscriptionState
    {
        /// <summary>
        /// Nothing has been requested for the user yet.
        /// </summary>
        Initial,

        /// <summary>
        /// The user's information has been fetched once.
        /// </summary>
        UserInfo,

        /// <summary>
        /// The user is subscribed to, so updates keep arriving.
        /// </summary>
        Subscribed,
    }
}
