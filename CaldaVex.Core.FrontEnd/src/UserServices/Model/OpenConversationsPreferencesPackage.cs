using System.Collections.Generic;
using System.Runtime.Serialization;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.UserServices.Model
{
    /// <summary>
    /// Represents the serialized representation of the open conversations persisted preferences.
    /// </summary>
    [DataContract]
    internal sealed class OpenConversationsPreferencesPackage
    {
        /// <summary>
        /// Creates an instantiation of an OpenConversationsPreferencesPackage.
        /// </summary>
        /// <param name="openConversationIds">
        /// The id of the open conversations.
        /// </param>
        public OpenConversationsPreferencesPackage(IEnumerable<string> openConversationIds)
        {
            // Null is refused here, though a deserialized package may still carry a null list
            // because the member is not required.
            AssertionHelper.NotNull(openConversationIds, "openConversationIds");

            OpenConversationIds = openConversationIds;
        }

        /// <summary>
        /// Gets the IDs of the open conversations.
        /// </summary>
        [DataMember(Name = "OpenConversationIds", IsRequired = false)]
        public IEnumerable<string> OpenConversationIds { get; }
    }
}
