namespace CaldaVex.Core.FrontEnd.UserServices.Preferences.RepositoryDsos.V191 {
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents V191 open conversations preferences.
    /// </summary>
    [DataContract(Namespace = "http://schemas.zalvono.com/userservices/v191/preferences")]
    public sealed class V191OpenConversationsPreferencesPackageDso {
        /// <summary>
        /// Gets or sets the IDs of the conversations the user has open.
        /// </summary>
        [DataMember]
        public IEnumerable<string> OpenConversationIds { get; set; }
    }
}
