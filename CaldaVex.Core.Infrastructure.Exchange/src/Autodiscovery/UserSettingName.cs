namespace CaldaVex.Core.Infrastructure.Exchange.Autodiscovery
{
    /// <summary>
    /// Defines the user settings that are read from Autodiscover responses.
    /// </summary>
    public enum UserSettingName
    {
        /// <summary>
        /// A setting that is not recognised.
        /// </summary>
        Unknown,

        /// <summary>
        /// The Exchange Web Services URL for clients inside the network.
        /// </summary>
        InternalEwsUrl,

        /// <summary>
        /// The Exchange Web Services URL for clients outside the network.
        /// </summary>
        ExternalEwsUrl
    }
}
