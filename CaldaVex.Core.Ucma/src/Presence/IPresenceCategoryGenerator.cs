using System.Collections.Generic;

using CaldaVex.Core.Ucma.Wrappers.Collaboration.Presence;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model.Users;

namespace CaldaVex.Core.Ucma.Presence
{
    /// <summary>
    /// Produces the complete set of categories for each kind of publication, deletion or reset.
    /// </summary>
    internal interface IPresenceCategoryGenerator
    {
        /// <summary>
        /// isOnline decides which aggregate state is published for this device type.
        /// </summary>
        ICollection<IWrappedPresenceCategoryWithMetadata> GetAggregateStatePublicationCategories(bool isOnline, ClientDeviceType clientDeviceType);
        ICollection<IWrappedPresenceCategoryWithMetadata> GetDevicePublicationCategories(string localUserId, string endpointId, string gruu, SupportedModalities supportedModalities);
        /// <summary>
        /// Machine state is published per endpoint, so the gruu separates this endpoint's instance
        /// from other devices.
        /// </summary>
        ICollection<IWrappedPresenceCategoryWithMetadata> GetMachineStatePublicationCategories(PresenceState machineState, ClientDeviceType clientDeviceType, string gruu);
        ICollection<IWrappedPresenceCategoryWithMetadata> GetServicesPublicationCategories(string localUserId);
        ICollection<IWrappedPresenceCategoryWithMetadata> GetUserStatePublicationCategories(PresenceState userState);

        /// <summary>
        /// Returns the categories that remove a previously published aggregate state.
        /// </summary>
        ICollection<IWrappedPresenceCategoryWithMetadata> GetAggregateStateDeletionCategories();

        /// <summary>
        /// Returns the categories that clear the user state published earlier.
        /// </summary>
        ICollection<IWrappedPresenceCategoryWithMetadata> GetUserStateResetCategories();

        /// <summary>
        /// Gets the categories that represent a user photo.
        /// </summary>
        /// <param name="ewsUrl">The URL value to include in the photo category.</param>
        /// <param name="userEmail">The email address value to include in the photo category.</param>
        /// <param name="hash">The SHA-1 hash that is a unique identifier for the user photo.</param>
        /// <returns>A collection of categories representing the user's published photo.</returns>
        ICollection<IWrappedPresenceCategoryWithMetadata> GetUserPhotoPublicationCategories(string ewsUrl, string userEmail, string hash);
    }
}
