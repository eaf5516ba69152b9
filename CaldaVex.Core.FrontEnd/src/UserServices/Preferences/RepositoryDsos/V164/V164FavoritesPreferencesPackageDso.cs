namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.RepositoryDsos.V164 {
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents V164 favorite preferences.
    /// </summary>
    [DataContract(Namespace = "http://schemas.zalvono.com/userservices/v164/preferences")]
    public sealed class V164FavoritesPreferencesPackageDso {
        /// <summary>
        /// Gets or sets the IDs of the chats the user has marked as their favorites in FTI clients.
        /// </summary>
        [DataMember]
        public IEnumerable<string> FavoriteChatIds { get; set; }
    }
}
